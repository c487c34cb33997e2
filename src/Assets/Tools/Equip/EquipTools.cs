/*
 * Static helpers that turn equipment config and item data into tip rows. setEquipmentAttribute
 * sums base stats of the skin and equipment entries and packs the nonzero ones into property
 * nodes. setEquipmentEnchantment packs an item's five enchantment slots into labels and optional
 * nodes through setFM. The getEquipColor pair map a quality value from 1 to 6 to a Color or a hex
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using wage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装备工具脚本
/// </summary>
public class EquipTools
{
    /// <summary>
    ///  设置装备属性值
    /// </summary>
    /// <param name="plsit">属性节点</param>
    /// <param name="api1">皮肤api</param>
    /// <param name="api2">装备api</param>
    /// <returns>返回已设置的值有效数量</returns>
    public static int setEquipmentAttribute(List<EquipPropertyNode> plsit, EquipSkinAPI api1, EquipmentAPI api2)
    {
        // validCount is both the next free node index and the count of nonzero stats; it keeps
        // rising past plsit.Count, so the return value can exceed the number of nodes filled.
        int validCount = 0;

        int apivalue = 0;

        // Stats are summed from both entries, with a missing entry counting as 0. For example,
        // skin BATK 10 and equipment BATK 5 give +15 in node 0, and a zero sum is skipped so the
        // next stat takes that slot.
        apivalue = (api1 != null ? api1.BATK : 0) + (api2 != null ? api2.BATK : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_2", "基础攻击", apivalue);
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.BHP : 0) + (api2 != null ? api2.BHP : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_3", "基础生命", apivalue);
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.BPower : 0) + (api2 != null ? api2.BPower : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_4", "力量", apivalue);
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.BWill : 0) + (api2 != null ? api2.BWill : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_5", "意志", apivalue);
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.BKeen : 0) + (api2 != null ? api2.BKeen : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_6", "敏锐", apivalue);
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.BArmor : 0) + (api2 != null ? api2.BArmor : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_10", "护甲", apivalue);
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.BMR : 0) + (api2 != null ? api2.BMR : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_11", "魔抗", apivalue);
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.BATKAdd : 0) + (api2 != null ? api2.BATKAdd : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_15", "攻击加成", apivalue);
            }
            validCount++;
        }

        // These four stats come from the skin entry alone and are shown with a % suffix.
        apivalue = (api1 != null ? api1.Crit : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_15", "暴击", apivalue, "%");
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.IceResist : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_7", "冰冷抗性", apivalue, "%");
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.BurnResist : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_8", "灼烧抗性", apivalue, "%");
            }
            validCount++;
        }

        apivalue = (api1 != null ? api1.ParalyzeResist : 0);
        if (apivalue != 0)
        {
            if (plsit.Count > validCount)
            {
                plsit[validCount].setData("icon_9", "麻痹抗性", apivalue, "%");
            }
            validCount++;
        }

        // Nodes past the last stat are hidden through setData with a null icon, so rows from a
        // previous item do not linger.
        if (validCount < plsit.Count)
        {
            for (int i = validCount; i < plsit.Count; i++)
            {
                plsit[i].setData(null, null, 0);
            }
        }
        return validCount;
    }

    /// <summary>
    /// 设置装备附魔
    /// </summary>
    /// <param name="tlsit">属性节点s</param>
    /// <param name="vo">装备vo</param>
    /// <param name="plsit">属性s</param>
    /// <returns>返回已设置的值有效数量</returns>
    public static int setEquipmentEnchantment(List<Text> tlsit, EquipmentVO vo, List<EquipPropertyNode> plsit = null)
    {
        // When plsit is given, it must hold at least as many nodes as tlsit, since the same index
        // is used in both.
        for (int i = 0; i < tlsit.Count; i++)
        {
            tlsit[i].gameObject.SetActive(false);
            if (plsit != null)
            {
                plsit[i].gameObject.SetActive(false);
            }
        }

        // Labels and nodes stay hidden for a null item.
        if (vo == null)
        {
            return 0;
        }

        int index = 0;

        // Nonzero slots are packed in order: if slot 1 is empty and slot 2 is set, slot 2 fills
        // label 0. A slot is counted even when setFM finds no name for its type; its label then
        // stays hidden.
        if (vo.FmType1 > 0 && tlsit.Count > index)
        {
            setFM(tlsit[index], vo.FmType1, vo.FmValue1, vo.FmLV1, plsit != null ? plsit[index] : null);
            index++;
        }

        if (vo.FmType2 > 0 && tlsit.Count > index)
        {
            setFM(tlsit[index], vo.FmType2, vo.FmValue2, vo.FmLV2, plsit != null ? plsit[index] : null);
            index++;
        }

        if (vo.FmType3 > 0 && tlsit.Count > index)
        {
            setFM(tlsit[index], vo.FmType3, vo.FmValue3, vo.FmLV3, plsit != null ? plsit[index] : null);
            index++;
        }

        if (vo.FmType4 > 0 && tlsit.Count > index)
        {
            setFM(tlsit[index], vo.FmType4, vo.FmValue4, vo.FmLV4, plsit != null ? plsit[index] : null);
            index++;
        }

        if (vo.FmType5 > 0 && tlsit.Count > index)
        {
            setFM(tlsit[index], vo.FmType5, vo.FmValue5, vo.FmLV5, plsit != null ? plsit[index] : null);
            index++;
        }

        return index;
    }

    /// <summary>
    /// Looks up the enchantment name entry by type; without one, the label is hidden and the node
    /// is left as it was.
    /// </summary>
    public static void setFM(Text Text_fm, int fmtype, int fmvalue, int fmlv, EquipPropertyNode epnode = null)
    {
        EnchantmentNameAPI api = Config.instance.getApiNode("5131f21e9bda9d8b201b6ec16780f1a8", fmtype) as EnchantmentNameAPI;
        if (api != null)
        {
            Text_fm.gameObject.SetActive(true);
            // The label reads Name2 followed by Lv and the level, so level 3 ends in Lv3.
            Text_fm.text = api.Name2 + "Lv" + fmlv.ToString();
            if (epnode != null)
            {
                string valueText = "+" + fmvalue.ToString();

                // Types 8 to 13 inclusive are shown as percentages: type 9 with value 15 gives
                // +15%, while type 7 gives +15.
                if(fmtype >=8 && fmtype <=13)
                {
                    valueText = valueText + "%";
                }

                epnode.setData1(api.Icon, api.Name, valueText);
                epnode.gameObject.SetActive(true);
            }
        }
        else
        {
            Text_fm.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Values 1 to 6 pick a fixed color; any other value stays white.
    /// </summary>
    public static Color getEquipColor(int value)
    {
        Color color = Color.white;
        switch (value)
        {
            case 1:
                color = new Color(0.8f, 0.8f, 0.8f);
                break;
            case 2:
                color = new Color(1, 1, 1);
                break;
            case 3:
                color = new Color(0.3f, 1, 0.3f);
                break;
            case 4:
                color = new Color(0.2f, 0.5f, 1f);
                break;
            case 5:
                color = new Color(0.8f, 0.2f, 1f);
                break;
            case 6:
                color = new Color(1f, 0.5f, 0f);
                break;
        }
        return color;
    }

    /// <summary>
    /// Hex form of the same colors as getEquipColor, with each 0-1 channel scaled to 255, so 0.3
    /// becomes 4D. Value 2 has no case and falls to the white default, matching its white Color
    /// above.
    /// </summary>
    public static string getEquipColor2(int value)
    {
        string color = "#ffffff";
        switch (value)
        {
            case 1:
                color = "#CCCCCC";
                break;
            case 3:
                color = "#4DFF4D";
                break;
            case 4:
                color = "#3380FF";
                break;
            case 5:
                color = "#cc33ff";
                break;
            case 6:
                color = "#ff8000";
                break;
        }
        return color;
    }
}
