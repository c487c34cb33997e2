/*
 * Displays one skill in a vertical scroll list. SetData picks a background and a grey state by
 * skill type, shows a mark for skills in View_TechPage2.newTag, and stores the callback a click
 * passes the skill to. setSelectSkill highlights the node whose id matches.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;
using UnityEngine.EventSystems;

public class TechSkillNode : VerticalScrollNode, IPointerClickHandler, IAudoLayoutNode
{
    public Image Image_Select { get; set; }
    public Image Image_skillBack1 { get; set; }
    public Image Image_skillBack2 { get; set; }
    public Image Image_skillBack3 { get; set; }
    public Image Image_textBack { get; set; }
    public Image Image_skillIcon { get; set; }
    public Text Text_text { get; set; }
    public Image Image_TanHao { get; set; }

    private ScienceSkillVO _vo;
    private SkillAPI api;
    private System.Action<VO> _callBack;

    public void SetData(VO vo, System.Action<VO> callBack = null)
    {
        _vo = vo as ScienceSkillVO;
        api = Config.instance.getApiNode("cea1ff7dab77dc70bbb2ec695e699d29", _vo.id) as SkillAPI;
        _callBack = callBack;
        Image_Select.gameObject.SetActive(false);
        // Types 1 to 3 each show their own background. Only type 1 shows the icon in colour, and
        // only type 3 shows the text and its backing.
        Image_skillBack1.gameObject.SetActive(_vo.type == 1);
        Image_skillBack2.gameObject.SetActive(_vo.type == 2);
        Image_skillBack3.gameObject.SetActive(_vo.type == 3);
        Image_skillIcon.sprite = Assets.getSkillSprite(_vo.id);
        Image_textBack.gameObject.SetActive(_vo.type == 3);
        Text_text.gameObject.SetActive(_vo.type == 3);
        // Find returns 0 when no entry matches, so the mark shows only when newTag holds this id.
        Image_TanHao.gameObject.SetActive(View_TechPage2.newTag.Find((int i) => { return i == _vo.id; }) != 0);
        Unit.ImageGray(Image_skillIcon, _vo.type != 1);
    }

    public void setSelectSkill(int id)
    {
        if (_vo != null && _vo.id == id)
        {
            Image_Select.gameObject.SetActive(true);
        }
        else
        {
            Image_Select.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // _callBack is invoked without a check, so any node that can be clicked needs a callback
        // from SetData.
        _callBack(_vo);
    }
}
