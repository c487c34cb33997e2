/*
 * Random helpers over one shared System.Random: an integer range that includes max, and a draw
 * without replacement.
 */
using System;
using System.Collections.Generic;

//随机数工具
public class RandomHelper
{
    private static Random random = new Random();

    //min到max之间的随机整数（含max）
    public static int GetRandomInt(int min, int max)
    {
        return random.Next(min, max + 1);
    }
    //从列表中随机取count个不重复的元素
    public static List<int> GetRandomList(List<int> list, int count)
    {
        List<int> temp = new List<int>(list);
        List<int> result = new List<int>();
        // Stops once the copy runs out, so a count above the list size returns every element in
        // random order.
        while (result.Count < count && temp.Count > 0)
        {
            int i = random.Next(temp.Count);
            result.Add(temp[i]);
            temp.RemoveAt(i);
        }
        return result;
    }
}
