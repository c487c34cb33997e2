/*
 * Lists every skill from the config table for testing, in pages of 30 name buttons. onCreate
 * builds the 30 nodes, sends request 1202 and listens for its reply event. The reply loads the
 * skill list into volist, sets the page count and fills the first page. The arrow buttons change
 * pages, and clicking a name sends request 1201 with that skill's id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using wage;

public class TestSkill : ViewBase
{
    public Button Button_close { get; set; }
    public Button Button_zuo { get; set; }
    public Button Button_you { get; set; }
    public Text Text_page { get; set; }
    public Canvas NodeGroup { get; set; }

    /// <summary>
    /// Node count per page; the same 30 nodes are reused for every page.
    /// </summary>
    private int pagecount = 30;
    private int indexpage = 1;
    private int maxpage = 10;
    private List<TestSkillNode> nodeList = new List<TestSkillNode>();
    private List<TestVO> volist = new List<TestVO>();

    protected override void initialize()
    {
        _LayerID = PanelLayer.Tip;
        uiPath = "UIRes/Battle/TestSkill";
    }

    protected override void onCreate()
    {

        Button_close.onClick.AddListener(closeView);
        GameObject nodeprefab = ResourceManager.load("Assets/Resources/UIRes/Battle/TestSkillNode.prefab") as GameObject;
        for (int i = 0; i < pagecount; i++)
        {
            GameObject itemobj = GameObject.Instantiate(nodeprefab);
            itemobj.transform.SetParent(NodeGroup.transform);
            nodeList.Add(itemobj.AddComponent<TestSkillNode>());
        }
        Core.call("1202", null, null, null);
        Core.addEvent("ServerData_1202", ServerData_1202);

        Button_zuo.onClick.AddListener(zuoclick);
        Button_you.onClick.AddListener(youclick);


    }

    private void ServerData_1202(FrameEvent evt)
    {
        List<APIBase> list = Config.instance.getApiList("cea1ff7dab77dc70bbb2ec695e699d29");
        for (int i = 0; i < list.Count; i++)
        {
            volist.Add(TestVO.createVO(list[i] as SkillAPI));
        }
        // e.g. 61 skills give ceil(61/30) = 3 pages; an empty list gives 0, so youclick never
        // advances.
        maxpage = Mathf.CeilToInt(volist.Count * 1.0f / pagecount);
        setpagedata();
    }

    private void zuoclick()
    {
        if (indexpage > 1)
        {
            indexpage--;
            setpagedata();
        }
    }

    private void youclick()
    {
        if (indexpage < maxpage)
        {
            indexpage++;
            setpagedata();
        }
    }

    private void setpagedata()
    {
        // First list index of the page, e.g. page 2 starts at 30; slots past the end are hidden.
        int page = (indexpage - 1) * pagecount;
        for (int i = 0; i < pagecount; i++)
        {
            if (page + i < volist.Count)
            {
                nodeList[i].SetData(volist[page + i]);
            }
            else
            {
                nodeList[i].SetData(null);
            }
        }
        Text_page.text = indexpage + "/" + maxpage;
    }
}

/// <summary>
/// Holds only the id and name copied from a SkillAPI.
/// </summary>
class TestVO : VO
{
    public int id;
    public string name;
    public static TestVO createVO(SkillAPI api)
    {
        return new TestVO
        {
            id = api.ID,
            name = api.Name
        };
    }
}

/// <summary>
/// One page slot, hidden while it has no data.
/// </summary>
public class TestSkillNode : MonoBehaviour
{
    public Button Button_Name { get; set; }

    private TestVO _vo;
    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }
    public void SetData(VO vo, System.Action<VO> callBack = null)
    {
        _vo = vo as TestVO;
        if (vo != null)
        {
            gameObject.SetActive(true);
            Button_Name.GetComponentInChildren<Text>().text = _vo.name;
            // Removing before adding keeps a single listener when the node is refilled on each
            // page change.
            Button_Name.onClick.RemoveListener(click);
            Button_Name.onClick.AddListener(click);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void click()
    {
        if (_vo != null)
        {
            FrameCore.instance.call("1201", new Dictionary<string, string>() { { "id", _vo.id.ToString() } }, null, null);
        }
    } 
}
