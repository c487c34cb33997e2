/*
 * Drives the skill page: it lists every skill from ModelData.science.skilllist in a pooled grid,
 * shows up to five chosen skills in the Image_skill slots, and shows details for the skill held in
 * indexVO. Open calls "1106", clears NewSkill, rebuilds selectList from the type-3 skills, sorts
 * the list and redraws everything. The confirm button adds a type-2 skill to selectList or removes
 * a type-3 one, and sendSkill then posts the whole list through "1104". The ServerData_1104
 * handler calls Open again to rebuild the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class View_TechPage2 : MonoBehaviour
{
    private ModelData model = FrameCore.instance.Model.getModel<ModelData>();
    private List<TechSkillNode> nodeList;
    private List<TechSkillNode> nodePool;
    private ScienceSkillVO indexVO;
    private List<ScienceSkillVO> selectList;

    public Image Image_skill1 { get; set; }
    public Image Image_skill2 { get; set; }
    public Image Image_skill3 { get; set; }
    public Image Image_skill4 { get; set; }
    public Image Image_skill5 { get; set; }
    public Text Text_SkillName { get; set; }
    public Text Text_txt1 { get; set; }
    public Text Text_txt2 { get; set; }
    public Button okBut { get; set; }
    public Button GoLevel { get; set; }
    public Canvas NodeGroup { get; set; }

    private void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        nodeList = new List<TechSkillNode>();
        nodePool = new List<TechSkillNode>();
        EventTriggerListener.Get(Image_skill1.gameObject).onClick = ImageClick;
        EventTriggerListener.Get(Image_skill2.gameObject).onClick = ImageClick;
        EventTriggerListener.Get(Image_skill3.gameObject).onClick = ImageClick;
        EventTriggerListener.Get(Image_skill4.gameObject).onClick = ImageClick;
        EventTriggerListener.Get(Image_skill5.gameObject).onClick = ImageClick;
        okBut.onClick.AddListener(okClick);
        GoLevel.onClick.AddListener(GoLevelPage);

        FrameCore.instance.addEvent("ServerData_1104", ServerData_1104);

    }

    public void Open()
    {
        FrameCore.instance.call("1106", null, null, null);

        model.science.NewSkill = 0;

        selectList = new List<ScienceSkillVO>();

        for (int i = 0; i < model.science.skilllist.Count; i++)
        {
            if (model.science.skilllist[i].type == 3)
            {
                selectList.Add(model.science.skilllist[i]);
            }
            // Points indexVO at the fresh object with the same id, so the selection survives a
            // refresh.
            if (indexVO != null && indexVO.id == model.science.skilllist[i].id)
            {
                indexVO = model.science.skilllist[i];
            }
        }
        // The slots are filled before sorting, so their order follows the list as received.
        setIndexSkill();

        // Sorting by type in descending order puts type 3 first, then 2, then 1, so the fallback
        // below picks a type-3 skill when there is one; skilllist must not be empty.
        model.science.skilllist = model.science.skilllist.OrderByDescending((ScienceSkillVO i) => { return i.type; }).ToList();
        Unit.setGridListData(Unit.FormatList(model.science.skilllist), nodeList, nodePool, "UIRes/Tech/SkillNode", NodeGroup.transform, 4, 76, SkillClick, true);

        if (indexVO == null)
        {
            indexVO = model.science.skilllist[0];
        }

        setSkillInfo(indexVO);

        newTag = new List<int>();
    }


    private void setIndexSkill()
    {
        for (int i = 0; i < 5; i++)
        {
            // Reads the properties Image_skill1 to Image_skill5 by reflection, so those property
            // names must stay as they are.
            Image img = this.GetType().GetProperty("Image_skill" + (i + 1)).GetValue(this, null) as Image;
            if (selectList.Count > i)
            {
                img.gameObject.SetActive(true);
                img.sprite = Assets.getSkillSprite(selectList[i].id);
                // ImageClick parses the id back from this name: id 42 gives Skill_42, and
                // splitting on '_' gives 42 again.
                img.name = "Skill_" + selectList[i].id;
            }
            else
            {
                img.gameObject.SetActive(false);
            }
        }
    }

    public static List<int> newTag = new List<int>();

    private void SkillClick<T>(T vo)
    {
        setSkillInfo(vo as ScienceSkillVO);
    }

    private void ImageClick(GameObject go)
    {
        int skillId = int.Parse(go.name.Split('_')[1]);
        setSkillInfo(selectList.Find((ScienceSkillVO i) => { return i.id == skillId; }));
    }

    private void setSkillInfo(ScienceSkillVO vo)
    {
        indexVO = vo;
        SkillAPI api = Config.instance.getApiNode("cea1ff7dab77dc70bbb2ec695e699d29", vo.id) as SkillAPI;
        string txt = api.Effect;
        // The placeholders (v_0) to (v_5) are replaced by PR and Param1 to Param5 in blue; any
        // other text stays as written.
        txt = txt.Replace("(v_0)", "<color=#0080FFFF>" + api.PR + "</color>");
        txt = txt.Replace("(v_1)", "<color=#0080FFFF>" + api.Param1 + "</color>");
        txt = txt.Replace("(v_2)", "<color=#0080FFFF>" + api.Param2 + "</color>");
        txt = txt.Replace("(v_3)", "<color=#0080FFFF>" + api.Param3 + "</color>");
        txt = txt.Replace("(v_4)", "<color=#0080FFFF>" + api.Param4 + "</color>");
        txt = txt.Replace("(v_5)", "<color=#0080FFFF>" + api.Param5 + "</color>");

        Text_SkillName.text = api.LeadSkillName;
        Text_txt1.text = txt;
        okBut.gameObject.SetActive(vo.type != 1);
        GoLevel.gameObject.SetActive(vo.type == 1);

        // Type 1 is not yet learned: okBut is hidden, GoLevel is shown, and Text_txt2 lists each
        // positive research level the skill needs.
        if (vo.type == 1)
        {
            okBut.GetComponentInChildren<Text>().text = "未习得";
            if (api.PowerLV + api.WillLV + api.KeenLV != 0)
            {
                string points = "(需要科技研发<color=#009DFF>";
                if (api.PowerLV > 0)
                {
                    points = points + " 力量Lv" + api.PowerLV;
                }
                if (api.WillLV > 0)
                {
                    points = points + " 意志Lv" + api.WillLV;
                }
                if (api.KeenLV > 0)
                {
                    points = points + " 敏锐Lv" + api.KeenLV;
                }
                Text_txt2.text = points + " </color>可习得)";
            }
            else
            {
                Text_txt2.text = string.Empty;
            }
        }
        else if (vo.type == 2)
        {
            okBut.GetComponentInChildren<Text>().text = "设置主角技";
            Text_txt2.text = string.Empty;
        }
        else
        {
            okBut.GetComponentInChildren<Text>().text = "取消设置";
            Text_txt2.text = string.Empty;
        }

        for (int i = 0; i < nodeList.Count; i++)
        {
            nodeList[i].setSelectSkill(indexVO.id);
        }
    }

    private void okClick()
    {
        if (indexVO.type == 2)
        {
            // At most five skills can be chosen, matching the five slot images.
            if (selectList.Count == 5)
            {
                FrameCore.instance.Msg.addMsg("主角技能已达到上限");
                return;
            }
            selectList.Add(indexVO);
        }
        else
        {
            // This branch is reached for type 3; type 1 cannot get here because okBut is hidden
            // for it.
            selectList.Remove(selectList.Find((ScienceSkillVO i) => { return i.id == indexVO.id; }));
        }

        sendSkill();
    }

    private void GoLevelPage()
    {
        // View_Tech turns data 1 into a switch to the research tab.
        FrameCore.instance.dispatchEvent("ChangeTechPage", 1);
    }


    private void sendSkill()
    {
        // Ids are joined with '|' and no trailing separator: 3, 7 and 12 give 3|7|12, and an empty
        // list sends an empty string.
        string sendstr = string.Empty;
        for (int i = 0; i < selectList.Count; i++)
        {
            sendstr += selectList[i].id.ToString();
            if (i != selectList.Count - 1)
            {
                sendstr += "|";
            }
        }
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("data", sendstr);
        FrameCore.instance.call("1104", data, null, null);
    }

    private void ServerData_1104(FrameEvent evt)
    {
        Open();

        if (model.user.NewValue == 13008)
        {
            FrameCore.instance.dispatchEvent(View_NewPlayer.ClickTarget, null);
        }
    }

    public void close()
    {
    }
}
