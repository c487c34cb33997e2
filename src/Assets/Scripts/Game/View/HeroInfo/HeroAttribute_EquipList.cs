/*
 * Fills fifteen stat rows that compare a hero with a preview of it. Awake shows Canvas_otherInfo,
 * hides Button_ShowOther and blanks every value text. setData writes each stat through setText,
 * which appends the difference in red when the preview is lower and in green when it is higher.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

public class HeroAttribute_EquipList : MonoBehaviour
{
	public Text Text_1 { get; set; }
	public Text Text_2 { get; set; }
	public Text Text_3 { get; set; }
	public Text Text_4 { get; set; }
	public Text Text_5 { get; set; }
	public Text Text_6 { get; set; }
	public Text Text_7 { get; set; }
	public Text Text_8 { get; set; }
	public Text Text_9 { get; set; }
	public Text Text_10 { get; set; }
	public Text Text_11 { get; set; }
	public Text Text_12 { get; set; }
	public Text Text_13 { get; set; }
	public Text Text_14 { get; set; }
			public Text Text_15 { get; set; }
	public Text Text_v1 { get; set; }
	public Text Text_v2 { get; set; }
	public Text Text_v3 { get; set; }
	public Text Text_v4 { get; set; }
	public Text Text_v5 { get; set; }
	public Text Text_v6 { get; set; }
	public Text Text_v7 { get; set; }
	public Text Text_v8 { get; set; }
	public Text Text_v9 { get; set; }
	public Text Text_v10 { get; set; }
	public Text Text_v11 { get; set; }
	public Text Text_v12 { get; set; }
	public Text Text_v13 { get; set; }
	public Text Text_v14 { get; set; }
			public Text Text_v15 { get; set; }

			public Canvas Canvas_otherInfo { get; set; }
			public Button Button_ShowOther { get; set; }
    public HeroAttribute_EquipList() { }
    void Awake()
    {
		ViewMapping.mapping(this, gameObject);
			Canvas_otherInfo.gameObject.SetActive (true);
			Button_ShowOther.gameObject.SetActive (false);
			// Blanks Text_v1 through Text_v15 by looking the properties up by name. If one is
			// renamed or removed, GetProperty returns null and this line throws.
			for (int i = 1; i < 16; i++) {
				Text txt=this.GetType().GetProperty("Text_v"+i).GetValue(this,null) as Text;
				txt.text = string.Empty;
			}
    }

		

    public void setData(HeroVO hero, HeroVO preview)
    {
		// The hero's value is shown first, and the difference is measured from it to the preview's
		// value.
		setText(Text_v1, hero.Capacity , preview.Capacity);
        setText(Text_v2, hero.BATK , preview.BATK);
			setText(Text_v3, hero.BHP , preview.BHP );
			setText(Text_v4, hero.BPower , preview.BPower );
			setText(Text_v5, hero.BWill , preview.BWill );
			setText(Text_v6, hero.BKeen , preview.BKeen );
			setText(Text_v7, hero.BArmor , preview.BArmor );
			setText(Text_v8, hero.BMR , preview.BMR);
			// Rows 9 to 15 are percentage stats, so the suffix follows both the value and the
			// difference.
			setText(Text_v9, hero.Crit , preview.Crit ,"%");
			setText(Text_v10, hero.IceResist , preview.IceResist ,"%");
			setText(Text_v11, hero.BurnResist , preview.BurnResist ,"%");
			setText(Text_v12, hero.ParalyzeResist , preview.ParalyzeResist,"%" );
			setText(Text_v13, hero.AtkDeep , preview.AtkDeep ,"%");
			setText(Text_v14, hero.PAtkDeep , preview.PAtkDeep ,"%");
			setText(Text_v15, hero.MAtkDeep , preview.MAtkDeep,"%" );
    }
		private void setText(Text txt,int value,int previewValue,string end=""){
			// Hero 100 and preview 120 give 100 followed by a green +20. Hero 10 and preview 8
			// with % give 10% followed by a red -2%. Equal values show only the value.
			if (value == previewValue) {
				txt.text = value + end;
			} else if (value > previewValue) {
				txt.text = value + end + "<color=#ff0000>-" + ((value - previewValue))+end + "</color>";
			} else {
				txt.text = value + end + "<color=#00ff00>+" + ((previewValue - value))+end + "</color>";
			}
		}
    private bool hasKey(LitJson.JsonData value, string key)
    {
        for (int i = 0; i < value.Count; i++)
        {
            if (value[i].ToString() == key)
            {
                return true;
            }
        }
        return false;
    }

}
