/*
 * Runs the login screen. It takes a service URL from one of three toggled input fields, posts a
 * login request with the typed user name, and stores the returned session in Common before loading
 * the Create or Main scene. SelectServer runs on every click, even while a request is pending,
 * because it comes before the isSend check.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using wage;

public class Login : MonoBehaviour
{
    public Text error;
    public InputField serverURL;
    public InputField serverURL1;
    public InputField serverURL2;
    public InputField username;
    public Button LoginBut;
    public Button CreateBut;
    public Toggle toggle;
    public Toggle toggle1;
    public Toggle toggle2;
    public Canvas Canvas_dizhi;
    void Awake()
    {
        CreateBut.gameObject.SetActive(false);
    }
    void Start()
    {
        LoginBut.onClick.AddListener(LoginClick);
        CreateBut.onClick.AddListener(CreateClick);
        //tap推展初始化
        DeBugProject.Init_Tap();
        DeBugProject.Init_BugLy();
    }

    private bool isSend = false;
    void LoginClick()
    {
        SelectServer();
        if (isSend)
            return;
        if (string.IsNullOrEmpty(username.text))
            error.text = "*请输入用户名";
        else if (string.IsNullOrEmpty(Common.serviceUrl))
            error.text = "*请输入服务器地址";
        else
        {
            // The typed name becomes uid before the request; a uid in the reply replaces it later.
            Common.uid = username.text;
            isSend = true;
            StartCoroutine(LoginService(username.text));
        }
    }
    public void CreateClick()
    {
        SelectServer();
        LoadScene.Load("Create");
    }
    /// <summary>
    /// The first checked toggle wins, in the order toggle, toggle1, toggle2. With none checked, an
    /// empty string is passed to InitURL.
    /// </summary>
    void SelectServer()
    {
        string url = string.Empty;

        if (toggle.isOn)
        {
            url = serverURL.text;
        }
        else if (toggle1.isOn)
        {
            url = serverURL1.text;
        }
        else if (toggle2.isOn)
        {
            url = serverURL2.text;
        }
        Common.InitURL(url);
    }
    IEnumerator LoginService(string value)
    {
        WWWForm form = new WWWForm();
        form.AddField("t", HttpRequestType.Login);
        form.AddField("uid", value);
        WWW ser = new WWW(Common.serviceUrl, form);

        while (!ser.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (ser.error != null)
        {
            error.text = "*" + ser.error;
            isSend = false;
            yield break;
        }
        JsonData obj = JsonMapper.ToObject(ser.text);
        if (int.Parse(obj["ret"].ToString()) == 0)
        {
            // r starts in 1..999999 and is multiplied by 10 until it has 7 digits. For example, 42
            // becomes 4200000 and 999999 becomes 9999990. It is then appended to uid to form
            // swfkey.
            System.Random rd = new System.Random();
            int r = rd.Next(1, 1000000);
            while (r.ToString().Length != 7)
            {
                r *= 10;
            }

            // The same uid check picks the next scene below: a reply with uid goes to Create, and
            // one without goes to Main.
            if (Unit.hasKey(obj["data"], "uid"))
            {
                Common.uid = obj["data"]["uid"].ToString();
            }
            Common.sid = obj["data"]["sid"].ToString();
            // Create's request sends this value as its Cookie header.
            Common.Cookie = "ASP.NET_SessionId=" + Common.sid;

            Common.swfkey = Common.uid.ToString() + r.ToString();
            if (Unit.hasKey(obj["data"], "uid"))
            {
                LoadScene.Load("Create");
            }
            else
            {
                LoadScene.Load("Main");
            }

        }
        else
        {
            error.text = obj["msg"].ToString();
        }
        // Cleared on both the ret 0 and error-message paths; the network-error path clears it
        // before breaking out.
        isSend = false;
    }
}
