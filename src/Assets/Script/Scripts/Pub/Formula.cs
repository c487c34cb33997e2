/*
 * Builds a one-entry price dictionary for a tavern hero, keyed 1 for Diam or 2 for Gold, from how
 * long the hero has been there and whether its Id is negative.
 */
using System.Collections.Generic;

namespace Mountain
{
    public class Formula
    {
        /// <summary>
        /// 酒馆英雄的价格，key为价格类型（1血钻 2金币）：
        /// 来酒馆48小时内用血钻（Diam），超过48小时或是自己的骑士（Id小于0）用金币（Gold），与酒馆分页相同
        /// </summary>
        public static Dictionary<int, int> GetPrice(HeroVO vo)
        {
            Dictionary<int, int> price = new Dictionary<int, int>();
            // Integer division truncates, so a Time of 176399 seconds gives 48 and still costs
            // Diam, while 176400 gives 49 and switches to Gold.
            if (vo.Time / 3600 > 48 || vo.Id < 0)
            {
                price.Add(2, vo.Gold);
            }
            else
            {
                price.Add(1, vo.Diam);
            }
            return price;
        }
    }
}
