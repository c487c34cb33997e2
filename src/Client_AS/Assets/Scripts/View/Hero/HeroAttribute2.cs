/*
 * Stacks the hero detail sections (personality, skills, mentors, disciples) from the top down and
 * resizes its own RectTransform to fit. Each section is moved to the current y with place, which
 * returns the y for the next one, and setHeight takes the final y as the panel height. Sections
 * with no data are hidden and take no space. Monsters show only the skill section, built from a
 * JSON array of skill IDs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 带领属性面板：个性、技能、导师、学徒，从上往下排列
/// </summary>
public class HeroAttribute2 : MonoBehaviour
{
	public Canvas GeXingModel{get;set;}
	public Canvas SkillModel{get;set;}
	public Canvas MentorModel{get;set;}
	public Canvas DiscipleModel{get;set;}

	[UIBinder("SkillModel/Image_skill1")]
	public Image Image_skill1{get;set;}
	[UIBinder("SkillModel/Image_skill2")]
	public Image Image_skill2{get;set;}
	[UIBinder("SkillModel/Image_skill3")]
	public Image Image_skill3{get;set;}
	[UIBinder("SkillModel/Image_skill4")]
	public Image Image_skill4{get;set;}
	[UIBinder("SkillModel/Image_skill5")]
	public Image Image_skill5{get;set;}
	[UIBinder("SkillModel/Image_skill6")]
	public Image Image_skill6{get;set;}

	//技能提示的提示表ID
	private const int SkillTip = 100002;

	private Hero_GeXingModel gexing;
	private Hero_MentorModel mentor;
	private Hero_DiscipleModel disciple;

	void Awake()
	{
		ViewMapping.mapping(this, gameObject);
		// The section components are added at runtime and then mapped, so their UI fields are
		// bound before setData uses them.
		gexing = GeXingModel.gameObject.AddComponent<Hero_GeXingModel>();
		mentor = MentorModel.gameObject.AddComponent<Hero_MentorModel>();
		disciple = DiscipleModel.gameObject.AddComponent<Hero_DiscipleModel>();
		ViewMapping.mapping(gexing, gexing.gameObject);
		ViewMapping.mapping(mentor, mentor.gameObject);
		ViewMapping.mapping(disciple, disciple.gameObject);
	}

	/// <summary>
	/// 英雄的个性、技能和导师、学徒，没有导师或学徒时不显示该项
	/// </summary>
	public void setData(HeroVO vo, List<HeroVO> mentors, List<HeroVO> disciples)
	{
		// y starts at 0 and goes more negative as sections are placed.
		int y = 0;
		GeXingModel.gameObject.SetActive(true);
		// gexing.setData returns the height it needs, which decides where the skill section
		// starts.
		y = place(GeXingModel, y, gexing.setData(vo.Character));
		y = place(SkillModel, y, setSkill(vo.skillList));
		MentorModel.gameObject.SetActive(mentors.Count > 0);
		if (mentors.Count > 0)
		{
			mentor.setData(mentors);
			// The mentor section uses its fixed RectTransform height, whatever mentors.Count is.
			y = place(MentorModel, y, (int)MentorModel.GetComponent<RectTransform>().sizeDelta.y);
		}
		DiscipleModel.gameObject.SetActive(disciples.Count > 0);
		if (disciples.Count > 0)
		{
			y = place(DiscipleModel, y, disciple.setData(disciples));
		}
		// For a personality height of 100, skills 80 and no mentors or disciples, y goes 0, -100,
		// -180, so the panel becomes 180 tall.
		setHeight(y);
	}

	/// <summary>
	/// 怪物只有技能，value为技能ID的json数组
	/// </summary>
	public void setMonsterData(string value)
	{
		JsonData json = JsonMapper.ToObject(value);
		List<int> list = new List<int>();
		for (int i = 0; i < json.Count; i++)
		{
			// Each element is read back through ToString and int.Parse, so the array must hold
			// plain integers.
			list.Add(int.Parse(json[i].ToString()));
		}
		GeXingModel.gameObject.SetActive(false);
		MentorModel.gameObject.SetActive(false);
		DiscipleModel.gameObject.SetActive(false);
		setHeight(place(SkillModel, 0, setSkill(list)));
	}

	//技能图标，点击显示技能提示，返回高度
	int setSkill(List<int> list)
	{
		// There are six icon slots; any IDs past the sixth are not shown.
		for (int i = 0; i < 6; i++)
		{
			Image img = GetType().GetProperty("Image_skill" + (i + 1)).GetValue(this, null) as Image;
			if (i < list.Count)
			{
				img.sprite = Assets.getSkillSprite(list[i]);
				Tips.instance.addTip(img.gameObject, SkillTip, list[i]);
				img.gameObject.SetActive(true);
			}
			else
			{
				// The tip is removed from unused slots so a hidden icon does not keep the tip of
				// an earlier skill.
				Tips.instance.removeTip(img.gameObject);
				img.gameObject.SetActive(false);
			}
		}
		// The height is SkillModel's fixed size, no matter how many icons are shown.
		return (int)SkillModel.GetComponent<RectTransform>().sizeDelta.y;
	}

	//放到y处，返回下一项的位置
	int place(Canvas node, int y, int height)
	{
		RectTransform rect = node.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, y);
		// anchoredPosition.y is set to y, and the next section starts height units lower.
		return y - height;
	}

	void setHeight(int y)
	{
		RectTransform rect = GetComponent<RectTransform>();
		// Abs turns the negative total offset into a positive height.
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, System.Math.Abs(y));
	}
}
