/*
 * Builds the POST for a request code and interprets the reply. HttpManage uses the static post and
 * answer, while Send runs both inside the caller's coroutine without queueing. answer decodes the
 * data into the model before dispatching the event, and only then runs the callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using wage;

//单个请求：POST到服务地址，返回后解析、派发事件、回调
public class HttpNode
{
    //协议号
    public string t;

    //在调用者的协程中发送
    public IEnumerator Send(Dictionary<string, string> data, Action callback, Action callback2 = null)
    {
        WWW www = post(t, data);
        yield return www;
        answer(t, www, callback, callback2, data);
    }

    //发送请求：字段t加参数，带会话Cookie
    public static WWW post(string t, Dictionary<string, string> data)
    {
        WWWForm form = new WWWForm();
        form.AddField("t", t);
        if (data != null)
        {
            foreach (KeyValuePair<string, string> item in data)
            {
                form.AddField(item.Key, item.Value);
            }
        }
        Dictionary<string, string> headers = form.headers;
        // Sets the session cookie on the form's header dictionary, overwriting any Cookie entry
        // already there.
        headers["Cookie"] = Common.Cookie;
        return new WWW(Common.serviceUrl, form.data, headers);
    }

    //处理返回：{ret,msg,data}，ret为0时按请求参数param解析数据、派发"ServerData_"+t、调用回调，否则提示msg
    public static void answer(string t, WWW www, Action callback, Action callback2, Dictionary<string, string> param = null)
    {
        // On a network error, or when ret is non-zero, the user only sees a message: no decode,
        // event or callback happens.
        if (www.error != null)
        {
            FrameCore.instance.Msg.addMsg("网络不稳定：" + www.error);
            return;
        }
        JsonData obj = JsonMapper.ToObject(www.text);
        // ret must be present and numeric. A reply that lacks it, or holds non-numeric text,
        // throws here.
        if (int.Parse(obj["ret"].ToString()) != 0)
        {
            FrameCore.instance.Msg.addMsg(obj["msg"].ToString());
            return;
        }
        // A missing data field becomes null, and null is still passed to the decoder and the
        // event.
        JsonData data = Unit.hasKey(obj, "data") ? obj["data"] : null;
        ServerData.instance.decode(t, data, param);
        FrameCore.instance.dispatchEvent("ServerData_" + t, data);
        if (callback != null)
            callback();
        if (callback2 != null)
            callback2();
    }
}
