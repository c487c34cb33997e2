/*
 * Floating battle text whose child widgets are bound by ViewMapping in Awake. setData stores the
 * start position and then either writes a colored skill name or, when type is 4, parses an
 * "amount_kind" value to show one number style.
 */
using UnityEngine;
using UnityEngine.UI;
public class BattleText : MonoBehaviour
{
    public Text Text_skillName { get; set; }
    public Text Text_addBlood { get; set; }
    public Image Image_ws { get; set; }
    public Image Image_ms { get; set; }
    public Text Text_ws { get; set; }
    public Text Text_ms { get; set; }
    public Image Image_wsbj { get; set; }
    public Image Image_msbj { get; set; }
    public Text Text_wsbj { get; set; }
    public Text Text_msbj { get; set; }

    public Vector3 oldVec;
    public int type;
    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public void setData(string value, Vector3 ver, Color color)
    {
        oldVec = ver;
        // type is set from outside; any value but 4 uses only the skill-name text and its color.
        if (type != 4)
        {
            Text_skillName.text = value;
            Text_skillName.color = color;
        }
        else
        {
            // Part 0 is the number and part 1 picks the visible widget, e.g. "25_0" shows "+25" on
            // Text_addBlood and "25_3" shows Image_wsbj with Text_wsbj.
            string[] strs = value.Split('_');
            int i = System.Convert.ToInt32(strs[1]);
            Text_addBlood.gameObject.SetActive(i == 0);
            Image_ws.gameObject.SetActive(i == 1);
            Image_ms.gameObject.SetActive(i == 2);
            Text_ws.gameObject.SetActive(i == 1);
            Text_ms.gameObject.SetActive(i == 2);

            Image_wsbj.gameObject.SetActive(i == 3);
            Image_msbj.gameObject.SetActive(i == 4);
            Text_wsbj.gameObject.SetActive(i == 3);
            Text_msbj.gameObject.SetActive(i == 4);

            // Every text gets the number; only the active one is seen.
            Text_addBlood.text = "+" + strs[0];
            Text_ws.text = strs[0];
            Text_ms.text = strs[0];
            Text_wsbj.text = strs[0];
            Text_msbj.text = strs[0];
        }
    }
}
