/*
 * Drives the character-creation screen. It makes sure the bone data of entry 200001 is loaded,
 * sorts skin config entries into per-slot option lists, lets the player step or randomize through
 * five slots and pick a sex, then posts the chosen parts to the service. Control runs Awake, then
 * configComplete and LoadRoleBone if a download is needed, then BoneComplete, formatSkin and
 * setSkin. Every later change edits select or indexSex and calls setSkin again. slotMax stays null
 * until the first setSkin finishes, and each input handler returns early while it is null, so
 * clicks before loading do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DragonBones;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using wage;
using Newtonsoft.Json;

public class Create : MonoBehaviour
{
    public Button RandomSkin { get; set; }
    public Button Button_LeftSlot { get; set; }
    public Button Button_RightSlot { get; set; }
    public Text Text_SlotName { get; set; }
    public Text Text_wait { get; set; }
    public Canvas Canvas_hero { get; set; }

    public Button Button_LeftSkin { get; set; }
    public Button Button_RightSkin { get; set; }
    /// <summary>
    /// Picks which head and face lists setSkin uses. Only sexChange changes it, and CreateSend
    /// posts it as gender.
    /// </summary>
    private int indexSex = SexType.male;
    public Toggle Toggle_nan { get; set; }
    public Toggle Toggle_nv { get; set; }
    public Text errorText { get; set; }
    public InputField userName { get; set; }
    public Button RandomName { get; set; }
    public Button CreatePlayer { get; set; }
    public Button Login { get; set; }
    /// <summary>
    /// These lists hold config entry IDs filled by BoneComplete. Head and face are split by sex
    /// into tou_nan/tou_nv and lian_nan/lian_nv, while toukui, shenti and jiao are shared by both
    /// sexes.
    /// </summary>
    private List<int> tou_nan, tou_nv, lian_nan, lian_nv, toukui, shenti, jiao;
    /// <summary>
    /// Current slot, used as an index into SlotName, select and slotMax. ChangeSlotNode keeps it in
    /// 0..4.
    /// </summary>
    private int indexSlot;
    /// <summary>
    /// Position chosen in each slot's ID list, in SlotName order (head, face, helmet, body, foot).
    /// formatSkin resets it to zeros.
    /// </summary>
    private List<int> select = new List<int> { 0, 0, 0, 0, 0 };
    /// <summary>
    /// Part values that CreateSend posts; setSkin writes the keys head, face, helmet, body and leg.
    /// </summary>
    private Dictionary<string, string> SkinData = new Dictionary<string, string>();
    List<string> SlotName = new List<string>() { "头", "脸", "头盔", "身体", "脚" };
    private bool isSend;
    private HeroGroup hero;
    /// <summary>
    /// Number of options per slot, rebuilt by every setSkin. While null it also means the options
    /// are not ready.
    /// </summary>
    private List<int> slotMax;
    private List<APIBase> leaderSkin, randomSkin;

    /// <summary>
    /// hero gets skin 0 and a random name is filled before any bone data exists. If the bone entry
    /// or the factory's data for its ProjectName is missing, config request 100000001 is sent and
    /// work continues in configComplete; otherwise the options are built at once.
    /// </summary>
    void Awake()
    {
        // The UI properties are assigned nowhere else in this class, so this call must run before
        // Login, Canvas_hero and Text_wait are used below.
        ViewMapping.mapping(this, gameObject);

        Login.gameObject.SetActive(false);
        hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        hero.setSkinID(0);
        RandRoleName();
        BoneAPI api = Config.instance.getApiNode("", 200001) as BoneAPI;
        UnityFactory factory = UnityFactory.factory;
        if (api == null || factory.GetDragonBonesData(api.ProjectName) == null)
        {
            Text_wait.gameObject.SetActive(true);
            var http = new HttpNode();
            http.t = "100000001";
            StartCoroutine(http.Send(null, configComplete));
        }
        else
            BoneComplete();
    }
    /// <summary>
    /// Reads entry 200001 again after the request completes, because Awake may have found it
    /// missing.
    /// </summary>
    void configComplete()
    {
        StartCoroutine(LoadRoleBone(Config.instance.getApiNode("", 200001) as BoneAPI));
    }
    /// <summary>
    /// Downloads three files in order from resUrl/BoneRes/ProjectName/: the skeleton json, kept as
    /// UTF-8 text and raw bytes, then the atlas json, then the png named after texName. They are
    /// registered with the factory under ProjectName only if all three succeed. On any error the
    /// coroutine ends before BoneComplete, so Text_wait stays visible and slotMax stays null.
    /// </summary>
    IEnumerator LoadRoleBone(BoneAPI boneapi)
    {
        MyTextAssets skeNameAssets = new MyTextAssets();
        string texNameText = string.Empty;
        Texture2D Image = new Texture2D(1, 1);

        WWW www = new WWW(Common.resUrl + "BoneRes/" + boneapi.ProjectName + "/" + boneapi.skeName + ".json");
        yield return www;
        if (www.error == null)
        {
            skeNameAssets.myText = System.Text.Encoding.UTF8.GetString(www.bytes);
            skeNameAssets.myBytes = www.bytes;
        }
        else
        {
            yield break;
        }
        www = new WWW(Common.resUrl + "BoneRes/" + boneapi.ProjectName + "/" + boneapi.texName + ".json");
        yield return www;
        if (www.error == null)
        {
            texNameText = www.text;
        }
        else
        {
            yield break;
        }
        www = new WWW(Common.resUrl + "BoneRes/" + boneapi.ProjectName + "/" + boneapi.texName + ".png");
        yield return www;
        if (www.error == null)
        {
            Image = www.texture;
            Image.name = boneapi.texName;
        }
        else
        {
            yield break;
        }
        UnityFactory.factory.setBoneAssets(skeNameAssets, texNameText, Image, boneapi.ProjectName);
        BoneComplete();
    }
    void BoneComplete()
    {
        // Rebuilds all option lists from scratch from the two config lists, so calling it again
        // does not duplicate entries.
        Text_wait.gameObject.SetActive(false);
        tou_nan = new List<int>();
        tou_nv = new List<int>();
        lian_nan = new List<int>();
        lian_nv = new List<int>();
        toukui = new List<int>();
        shenti = new List<int>();
        jiao = new List<int>();
        leaderSkin = Config.instance.getApiList("0c84d82caa2d180c9dced8f6c315c31e");
        randomSkin = Config.instance.getApiList("401ad3dbfdc7a1b0ee499a6b808a0640");
        // Type 1 entries are heads, type 2 faces and type 3 helmets; other types are skipped. For
        // heads and faces, Data whose last comma field equals "-0-1" goes to the _nan list and
        // anything else to the _nv list. For example, Data "x,-0-1" lands in tou_nan.
        for (int i = 0; i < randomSkin.Count; i++)
        {
            RandomSkinAPI api = randomSkin[i] as RandomSkinAPI;
            string[] temp = api.Data.Split(',');
            if (api.Type == 1)
            {
                if (temp[temp.Length - 1] == "-0-1")
                {
                    tou_nan.Add(api.ID);
                }
                else
                {
                    tou_nv.Add(api.ID);
                }
            }
            else if (api.Type == 2)
            {
                if (temp[temp.Length - 1] == "-0-1")
                {
                    lian_nan.Add(api.ID);
                }
                else
                {
                    lian_nv.Add(api.ID);
                }
            }
            else if (api.Type == 3)
            {
                toukui.Add(api.ID);
            }
        }
        // Every leader skin is a body option, but only those with a non-empty Leg are foot
        // options, so jiao can be shorter than shenti.
        for (int i = 0; i < leaderSkin.Count; i++)
        {
            LeaderSkinAPI api = leaderSkin[i] as LeaderSkinAPI;
            if (!string.IsNullOrEmpty(api.Leg))
            {
                jiao.Add(api.ID);
            }
            shenti.Add(api.ID);
        }
        formatSkin();
    }
    /// <summary>
    /// Puts every slot back on its first option. This is needed on a sex change because the head
    /// and face lists differ in length, and an old position could fall outside the new list.
    /// </summary>
    void formatSkin()
    {
        SkinData = new Dictionary<string, string>();
        select = new List<int> { 0, 0, 0, 0, 0 };
        setSkin();
    }
    /// <summary>
    /// Builds a '|'-joined skin string in this order: "200001", the first comma field of Data for
    /// head, face and helmet, the body's Body, the foot's Leg, then a fixed tail. Entries are found
    /// by matching their "ID" key against the selected list ID. With an empty list for any slot,
    /// select[k] has no element to point at.
    /// </summary>
    void setSkin()
    {
        string s = "200001";

        List<int> tou = indexSex == SexType.male ? tou_nan : tou_nv;
        List<int> lian = indexSex == SexType.male ? lian_nan : lian_nv;

        var api = randomSkin.Find(i => int.Parse(i.Key["ID"].ToString()) == tou[select[0]]) as RandomSkinAPI;
        s += "|" + api.Data.Split(',')[0];
        SkinData["head"] = api.Data.Split(',')[0];
        
        api = randomSkin.Find(i => int.Parse(i.Key["ID"].ToString()) == lian[select[1]]) as RandomSkinAPI;
        s += "|" + api.Data.Split(',')[0];
        SkinData["face"] = api.Data.Split(',')[0];
        
        api = randomSkin.Find(i => int.Parse(i.Key["ID"].ToString()) == toukui[select[2]]) as RandomSkinAPI;
        s += "|" + api.Data.Split(',')[0];
        SkinData["helmet"] = api.Data.Split(',')[0];

        var api1 = leaderSkin.Find(i => int.Parse(i.Key["ID"].ToString()) == shenti[select[3]]) as LeaderSkinAPI;
        s += "|" + api1.Body;
        // Body and leg store the leader skin ID, unlike the first three slots, which store the
        // Data text.
        SkinData["body"] = api1.ID.ToString();
        
        api1 = leaderSkin.Find(i => int.Parse(i.Key["ID"].ToString()) == jiao[select[4]]) as LeaderSkinAPI;
        s += "|" + api1.Leg;
        SkinData["leg"] = api1.ID.ToString();

        s += "|Slot9_zs001|null";

        hero.setSkin(s);
        // The scale is set again after every skin change.
        hero.RoleSP.localScale = new Vector3(200, 200, 1);
        Text_SlotName.text = SlotName[indexSlot];
        // Recomputed on each call so that head and face counts follow the current sex.
        slotMax = new List<int> { tou.Count, lian.Count, toukui.Count, shenti.Count, jiao.Count };
    }

    void Start()
    {
        Login.onClick.AddListener(LoginClick);
        CreatePlayer.onClick.AddListener(CreateClick);
        RandomName.onClick.AddListener(RandRoleName);
        RandomSkin.onClick.AddListener(RandonSkin);
        Toggle_nan.onValueChanged.AddListener(sexChange);
        Button_LeftSlot.onClick.AddListener(() =>
        {
            ChangeSlotNode(-1);
        });
        Button_RightSlot.onClick.AddListener(() =>
        {
            ChangeSlotNode(1);
        });
        Button_LeftSkin.onClick.AddListener(() =>
        {
            ChangeSlotSkin(-1);
        });
        Button_RightSkin.onClick.AddListener(() =>
        {
            ChangeSlotSkin(1);
        });
    }
    /// <summary>
    /// Wraps around the five slots: -1 from slot 0 gives slot 4, and +1 from slot 4 gives slot 0.
    /// </summary>
    void ChangeSlotNode(int value)
    {
        if (slotMax == null)
            return;
        indexSlot += value;
        if (indexSlot < 0)
            indexSlot = SlotName.Count - 1;
        if (indexSlot >= SlotName.Count)
            indexSlot = 0;
        Text_SlotName.text = SlotName[indexSlot];
    }
    /// <summary>
    /// Wraps within the current slot's option count. With 3 options, position 2 plus 1 gives 3,
    /// which is ≥ 3, so it becomes 0; position 0 minus 1 becomes 2.
    /// </summary>
    void ChangeSlotSkin(int value)
    {
        if (slotMax == null)
            return;
        select[indexSlot] += value;
        if (select[indexSlot] < 0)
            select[indexSlot] = slotMax[indexSlot] - 1;
        if (select[indexSlot] >= slotMax[indexSlot])
            select[indexSlot] = 0;
        setSkin();
    }
    /// <summary>
    /// true means male. Choosing the sex already active is ignored, so the current selections
    /// survive; a real change resets every slot through formatSkin.
    /// </summary>
    void sexChange(bool value)
    {
        if (slotMax == null)
            return;
        if (indexSex == (value ? SexType.male : SexType.female))
            return;
        indexSex = value ? SexType.male : SexType.female;
        formatSkin();
    }
    /// <summary>
    /// Draws a position for every slot from RandomHelper with bounds 0 and count-1, then redraws
    /// the hero.
    /// </summary>
    void RandonSkin()
    {
        if (slotMax == null)
            return;

        for (int i = 0; i < slotMax.Count; i++)
        {
            select[i] = RandomHelper.GetRandomInt(0, slotMax[i] - 1);
        }
        setSkin();
    }
    void RandRoleName()
    {
        userName.text = RoleName.getName();
    }
    public void LoginClick()
    {
        LoadScene.Load("Login");
    }
    /// <summary>
    /// isSend blocks repeat requests until CreateSend finishes, and an empty name only shows an
    /// error.
    /// </summary>
    public void CreateClick()
    {
        if (isSend || slotMax == null)
            return;
        if (userName.text == string.Empty)
            errorText.text = "*请输入角色名";
        else
        {
            isSend = true;
            StartCoroutine(CreateSend());
        }
    }
    /// <summary>
    /// Posts the request type, uid, name, the five SkinData parts and gender, sending Login's
    /// session cookie as a header. It polls once per frame until done. A ret of 0 loads Main, and
    /// any other ret shows the server's msg. isSend is cleared last so the button works again after
    /// a failure.
    /// </summary>
    IEnumerator CreateSend()
    {
        WWWForm form = new WWWForm();
        form.AddField("t", HttpRequestType.Create);
        form.AddField("uid", Common.uid.ToString());
        form.AddField("username", userName.text);
        form.AddField("head", SkinData["head"]);
        form.AddField("face", SkinData["face"]);
        form.AddField("helmet", SkinData["helmet"]);
        form.AddField("body", SkinData["body"]);
        form.AddField("leg", SkinData["leg"]);
        form.AddField("gender", indexSex.ToString());
        Dictionary<string, string> headers = form.headers;
        headers.Add("Cookie", Common.Cookie);
        WWW w = new WWW(Common.serviceUrl, form.data, headers);
        while (!w.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (w.error != null)
        {
            errorText.text = w.error;
        }
        else
        {
            JsonData data = JsonMapper.ToObject(w.text);
            if (int.Parse(data["ret"].ToString()) == 0)
            {
                LoadScene.Load("Main");
            }
            else
            {
                errorText.text = data["msg"].ToString();
            }
        }
        isSend = false;
    }
}
