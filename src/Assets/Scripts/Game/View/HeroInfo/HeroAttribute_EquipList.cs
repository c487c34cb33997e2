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
			for (int i = 1; i < 16; i++) {
				Text txt=this.GetType().GetProperty("Text_v"+i).GetValue(this,null) as Text;
				txt.text = string.Empty;
			}
    }

		

    public void setData(HeroVO vo1, HeroVO vo2)
    {
		setText(Text_v1.GetComponent<Text>(), vo1.Capacity , vo2.Capacity);
        setText(Text_v2.GetComponent<Text>(), vo1.BATK , vo2.BATK);
			setText(Text_v3.GetComponent<Text>(), vo1.BHP , vo2.BHP );
			setText(Text_v4.GetComponent<Text>(), vo1.BPower , vo2.BPower );
			setText(Text_v5.GetComponent<Text>(), vo1.BWill , vo2.BWill );
			setText(Text_v6.GetComponent<Text>(), vo1.BKeen , vo2.BKeen );
			setText(Text_v7.GetComponent<Text>(), vo1.BArmor , vo2.BArmor );
			setText(Text_v8.GetComponent<Text>(), vo1.BMR , vo2.BMR);
			setText(Text_v9.GetComponent<Text>(), vo1.Crit , vo2.Crit ,"%");
			setText(Text_v10.GetComponent<Text>(), vo1.IceResist , vo2.IceResist ,"%");
			setText(Text_v11.GetComponent<Text>(), vo1.BurnResist , vo2.BurnResist ,"%");
			setText(Text_v12.GetComponent<Text>(), vo1.ParalyzeResist , vo2.ParalyzeResist,"%" );
			setText(Text_v13.GetComponent<Text>(), vo1.AtkDeep , vo2.AtkDeep ,"%");
			setText(Text_v14.GetComponent<Text>(), vo1.PAtkDeep , vo2.PAtkDeep ,"%");
			setText(Text_v15.GetComponent<Text>(), vo1.MAtkDeep , vo2.MAtkDeep,"%" );
    }
		private void setText(Text txt,int num1,int num2,string end=""){
			if (num1 == num2) {
				txt.text = num1 + end;
			} else if (num1 > num2) {
				txt.text = num1 + end + "<color=#ff0000>-" + ((num1 - num2))+end + "</color>";
			} else {
				txt.text = num1 + end + "<color=#00ff00>+" + ((num2 - num1))+end + "</color>";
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
