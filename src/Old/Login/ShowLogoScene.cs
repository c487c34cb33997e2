/*
 * Startup scene that logs in by stored uid. Awake loads local account storage and the service URL,
 * then either jumps to the Login scene (local server with uid entry) or waits for the logo
 * animation's event. PlayEnd starts the LoginService coroutine, which posts the uid, stores the
 * returned session data and loads the Create or Main scene.
 */
using UnityEngine;
using System.Collections;
using wage;
using System;
using LitJson;
using System.Timers;
using UnityEngine.UI;

public class ShowLogoScene : MonoBehaviour
{
	//文本
	public Text error;
	public Canvas effect;
	private AnimationEvent _event;

	void Awake()
	{
		//读取本地储存uid
		Account.Init(Application.persistentDataPath, "win64.json");

		Common.InitURL(Common.serviceUrl);

		if (Common.servertype == ServerType.LocalServer && Common.InputUID)
		{
			LoadScene.Load("Login", false);
		}else{
			_event = effect.GetComponent<AnimationEvent>();
			_event.action = PlayEnd;
		}		
	}

	void PlayEnd(int value)
	{
		var uid = Account.GetString("uid");
		Common.uid = uid;
		StartCoroutine(LoginService(uid));
		effect.GetComponent<Animator>().Play("ShowLogoNormal");
	}

	IEnumerator LoginService(string value)
	{
		WWWForm form = new WWWForm();
		//协议号
		form.AddField("t", HttpRequestType.Login);
		//uid
		form.AddField("uid", value);

		WWW ser = new WWW(Common.serviceUrl, form);
		//读取请求
		while(!ser.isDone)
		{
			// Polls once per frame until the request finishes.
			yield return new WaitForEndOfFrame();
		}

		//请求出错
        if (ser.error != null)
		{
			error.text = "*"+ser.error;
			yield break;
		}

		var data = ser.text;
		JsonData obj = JsonMapper.ToObject(data);
        if (int.Parse(obj["ret"].ToString()) == 0)
		{
            System.Random ran = new System.Random();
            int RandKey = ran.Next(1, 1000000);
            // Pads the random key to seven digits by multiplying by 10: 42 becomes 4200000 and
            // 999999 becomes 9999990.
            while (RandKey.ToString().Length != 7)
            {
                RandKey *= 10;
            }

            if (Unit.hasKey(obj["data"], "uid"))
            {
                Common.uid = obj["data"]["uid"].ToString();
            }
			//session key
			Common.sid = obj["data"]["sid"].ToString();
			Common.Cookie = "ASP.NET_SessionId=" + Common.sid;
            Common.swfkey = Common.uid.ToString() + RandKey.ToString();

            // A uid in the reply leads to the Create scene; otherwise the Main scene loads.
            if(Unit.hasKey(obj["data"], "uid"))
			    LoadScene.Load("Create", false);
            else
                LoadScene.Load("Main", false);
		}else{
            error.text = obj["msg"].ToString();
		}
	}
}
