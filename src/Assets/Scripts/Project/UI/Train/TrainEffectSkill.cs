/*
 * A TrainEffect that shows a taught skill: format maps its views, looks up the skill's config node
 * by id for its name, and sets its icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

public class TrainEffectSkill : TrainEffect
{

    public Image Image_icon { get; set; }
    public Text Text_t1 { get; set; }

    public void format(int skillid)
    {
        ViewMapping.mapping(this, this.gameObject);

        SkillAPI skill = Config.instance.getApiNode("cea1ff7dab77dc70bbb2ec695e699d29", skillid) as SkillAPI;

        Text_t1.text = "<color=#01FED0FF>传授：</color><color=#F8DF00FF>" + skill.Name + "</color>";

        Image_icon.sprite = Assets.getSkillSprite(skillid);




    }
}
