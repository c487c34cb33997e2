/*
 * Row for the player's own heroes; it reads heroList at dataIndex + 1, so the first entry is
 * skipped, and reruns setData only when the hero changes.
 */
using UnityEngine;

public class TrainNode1 : TrainNode
{
 

    public override void resetdate(bool force = false)
    {
        HeroVO hero = null;
        if (dataIndex + 1 < model.heroList.Count)
        {
            hero = model.heroList[dataIndex+1];
        }
        else
        {
            hero = null;
        }

        if (hero != this.vo)
        {
            setData(hero,0,0,0);
        }
    }
}
