/*
 * Serializes server requests. execute queues each request, and next starts at most one sending
 * coroutine at a time on a hidden GameObject that persists across scene loads. When a reply
 * arrives, the flag is cleared and the following request starts before this reply is handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//请求管理：请求排队，按顺序逐个发送
public class HttpManage
{
    private static HttpManage _instance;
    public static HttpManage instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HttpManage();
            }
            return _instance;
        }
    }
    //等待发送的请求
    private Queue<Request> queue = new Queue<Request>();
    private bool sending;
    //运行协程的组件
    private HttpManageRunner runner;

    private class Request
    {
        public string t;
        public Dictionary<string, string> data;
        public Action callback;
        public Action callback2;
    }

    //发送请求t，返回后派发"ServerData_"+t并回调
    public void execute(string t, Dictionary<string, string> data, Action callback, Action callback2 = null)
    {
        queue.Enqueue(new Request { t = t, data = data, callback = callback, callback2 = callback2 });
        next();
    }
    //空闲时发送下一个请求
    private void next()
    {
        if (queue.Count == 0)
            return;
        if (runner == null)
        {
            //载体被销毁时，其上发送中的请求也已停止
            GameObject go = new GameObject("HttpManage");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<HttpManageRunner>();
            // Without this reset, a request that was in flight on a destroyed runner would leave
            // sending true and block the queue for good.
            sending = false;
        }
        if (sending)
            return;
        sending = true;
        runner.StartCoroutine(send(queue.Dequeue()));
    }
    private IEnumerator send(Request request)
    {
        WWW www = HttpNode.post(request.t, request.data);
        yield return www;
        sending = false;
        // The next request starts before answer runs. A callback that calls execute therefore
        // queues behind any requests already waiting, and the queue keeps moving even if answer
        // throws.
        next();
        HttpNode.answer(request.t, www, request.callback, request.callback2, request.data);
    }
}

//HttpManage的协程载体
public class HttpManageRunner : MonoBehaviour
{
}
