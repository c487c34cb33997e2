/*
 * Runs the main scene's startup. After setting up views and tweening, it requests config
 * 100000002, takes the platform ID and resource base URL from the reply, and runs request 9999. It
 * then loads bone assets for every entry of a config list one at a time before opening the main
 * views. Control is a callback chain: ConfigComplete, validationComplete, then LoadBoneAssets and
 * loadRes calling each other, then openMain, with index as the shared cursor.
 */
using System.Collections;
using LitJson;

using UnityEngine;
using UnityEngine.UI;

using DragonBones;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using wage;

public class Main : MonoBehaviour
{
    public Camera cam;
    public Canvas Canvas_LoadBone { get; set; }
    public Text Text_jindu { get; set; }
    private int index;
    void Start()
    {
        ViewMapping.mapping(this, gameObject);
        // The uid is saved through Account only when Common.InputUID is false.
        if (!Common.InputUID)
            Account.Save("uid", Common.uid);

        Config.instance.Reset();//重置配置文件

        Application.targetFrameRate = 30;
        Common.cam = cam;
        UIRoot.initRoot(gameObject);
        FrameCore.instance.openView<View_Message>();

        DOTween.Init(false, true, LogBehaviour.ErrorsOnly); //先init dotween
        // The listener is registered before execute, so the reply event has a handler when it
        // fires.
        FrameCore.instance.addEvent("ServerData_100000002", ConfigComplete);
        HttpManage.instance.execute("100000002", null, null);
    }
    void ConfigComplete(FrameEvent evt)
    {
        // Replaces the resource base set by Common.InitURL, so every bone download below uses the
        // URL the server returned.
        Common.PtId = int.Parse((evt.data as JsonData)["PtId"].ToString());
        Common.resUrl = (evt.data as JsonData)["ResUrl"].ToString();
        HttpManage.instance.execute("9999", null, validationComplete);//验证授权
    }
    void validationComplete()
    {
        index = 0;
        apiList = Config.instance.getApiList("d790f0e7721581ed25c97eef3f5e9021");
        LoadBoneAssets();
    }
    /// <summary>
    /// Shows progress as index / count in percent, rounded to two decimals; for example, 3 of 8
    /// shows 37.5. It reaches 100 on the call that opens the main views.
    /// </summary>
    void LoadBoneAssets()
    {
        Text_jindu.text = "加载配置文件中..." + System.Math.Round(index * 1d / apiList.Count * 100d, 2) + "%";
        if (index == apiList.Count)
        {
            openMain();
        }
        else
        {
            indexapi = apiList[index] as BoneAPI;
            StartCoroutine(loadRes(indexapi));
        }
    }
    BoneAPI indexapi;
    /// <summary>
    /// Fetched when the component is created; openMain reads the user data from it.
    /// </summary>
    private ModelData model = wage.FrameCore.instance.Model.getModel<ModelData>();
    private System.Collections.Generic.List<APIBase> apiList;
    /// <summary>
    /// Skips the download when the factory already has data for ProjectName. On an error it posts a
    /// message and stops without advancing index, so openMain is not reached and progress stays
    /// where it was.
    /// </summary>
    IEnumerator loadRes(BoneAPI boneapi)
    {
        if (UnityFactory.factory.GetDragonBonesData(boneapi.ProjectName) == null)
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
                FrameCore.instance.Msg.addMsg("BoneRes / " + boneapi.ProjectName + " / " + boneapi.skeName + ".json出错");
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
                FrameCore.instance.Msg.addMsg("BoneRes/" + boneapi.ProjectName + "/ " + boneapi.texName + ".json出错");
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
                FrameCore.instance.Msg.addMsg("BoneRes/" + boneapi.ProjectName + "/" + boneapi.texName + ".png出错");
                yield break;
            }
            UnityFactory.factory.setBoneAssets(skeNameAssets, texNameText, Image, boneapi.ProjectName);
        }
        // Advancing here and then calling LoadBoneAssets keeps the loads strictly one after
        // another.
        index++;
        LoadBoneAssets();
    }
    void openMain()
    {
        FrameCore.instance.openView<View_MenuTop>();
        FrameCore.instance.openView<View_MenuBottom>();
        FrameCore.instance.openView<View_Effect>();
        UIRoot.instance.addToCache(Canvas_LoadBone.gameObject);


        #region 出来新手界面，去掉新手界面还要调用这几个方法
        FrameCore.instance.openView<View_NewPlayer>();
        DeBugProject.SetID_BugLy(model.user.UserName);
        DeBugProject.Login_Tap(model.user.UserName, model.user.Gender);
        #endregion

        // View_Main opens unless the user's NewValue equals 1001.
        if (model.user.NewValue != 1001)
        {
            FrameCore.instance.openView<View_Main>();
        }
    }

    /// <summary>
    /// Passes each pause or resume state to the DeBugProject tap hook.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        DeBugProject.ResumeOrStop_Tap(pauseStatus);
    }
}
