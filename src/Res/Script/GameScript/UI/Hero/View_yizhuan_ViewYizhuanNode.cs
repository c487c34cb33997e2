/*
 * One result row that shows the outcome of a yizhuan read from Model_YiZhuan. setChangeData
 * activates one of four type panels according to model.type and fills that panel's icons and text.
 * Awake binds the properties through ViewMapping.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewYizhuanNode : MonoBehaviour
{
    public Image Image_d2back { get; set; }
    public Image Image_Type1 { get; set; }
    public Image Image_Type2 { get; set; }
    public Image Image_Type3 { get; set; }
    public Image Image_Type4 { get; set; }
    public Image Image_skill1 { get; set; }
    public Image Image_skill2 { get; set; }
    public Image Image_skill3 { get; set; }
    public Text Text_t1 { get; set; }
    public Text Text_t2 { get; set; }
    public Text Text_t3 { get; set; }
    public Text Text_t4 { get; set; }
    public Text Text_t5 { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }


    public void setChangeData(Model_YiZhuan model)
    {
        // A type outside 1 to 4 changes nothing, which leaves the previous panel showing.
        switch (model.type)
        {
            case 1:

                Image_Type1.gameObject.SetActive(true);
                Image_Type2.gameObject.SetActive(false);
                Image_Type3.gameObject.SetActive(false);
                Image_Type4.gameObject.SetActive(false);
                // Type 1 means skill1 awakened. If the config lookup fails, the panel still shows
                // but keeps its old icon and text.
                SkillAPI skill = Config.instance.getApiNode(1, model.skill1) as SkillAPI;
                if (skill != null)
                {
                    Image_skill1.sprite = Assets.getSkillSprite(model.skill1);
                    Text_t1.text = "<color='#1D73E4FF'>" + skill.Name + "</color>觉醒了！";
                }
                break;
            case 2:
                Image_Type1.gameObject.SetActive(false);
                Image_Type2.gameObject.SetActive(true);
                Image_Type3.gameObject.SetActive(false);
                Image_Type4.gameObject.SetActive(false);
                // Type 2 means skill2 replaced skill1, with the new icon in Image_skill2 and the
                // old one in Image_skill3. Both lookups must succeed before anything is filled.
                SkillAPI oldSkill = Config.instance.getApiNode(1, model.skill1) as SkillAPI;
                SkillAPI newSkill = Config.instance.getApiNode(1, model.skill2) as SkillAPI;
                if (oldSkill != null && newSkill != null)
                {
                    Image_skill2.sprite = Assets.getSkillSprite(model.skill2);
                    Image_skill3.sprite = Assets.getSkillSprite(model.skill1);
                    Text_t1.text = "<color='#1D73E4FF'>" + newSkill.Name + "</color>替换了<color='#1D73E4FF'>" + oldSkill.Name + "</color>";
                }
                break;
            case 3:
                Image_Type1.gameObject.SetActive(false);
                Image_Type2.gameObject.SetActive(false);
                Image_Type3.gameObject.SetActive(true);
                Image_Type4.gameObject.SetActive(false);
                // Type 3 shows a health gain of p1 when p1 is positive, and otherwise an attack
                // gain of p2.
                if (model.p1 > 0)
                {
                    Text_t4.text = "生命值 +" + model.p1;
                }
                else
                {
                    Text_t4.text = "攻击力 +" + model.p2;
                }
                break;
            // Type 4 only switches panels and sets no text.
            case 4:
                Image_Type1.gameObject.SetActive(false);
                Image_Type2.gameObject.SetActive(false);
                Image_Type3.gameObject.SetActive(false);
                Image_Type4.gameObject.SetActive(true);
                break;
        }
    }
}
