/*
 * A lazily created single entry point. It forwards view, model and message access to their
 * managers, runs a string-keyed event bus, and passes server calls to HttpManage. Events are
 * dispatched synchronously. HttpNode dispatches "ServerData_" plus the request code through this
 * bus after ServerData has decoded the reply, so listeners see the model already updated.
 */
using System;
using System.Collections.Generic;

namespace wage
{
    //框架核心：视图、模型、消息、事件、服务器请求
    public class FrameCore
    {
        private static FrameCore _instance;
        public static FrameCore instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FrameCore();
                }
                return _instance;
            }
        }
        //事件名 -> 侦听函数列表
        private Dictionary<string, List<Action<FrameEvent>>> eventList = new Dictionary<string, List<Action<FrameEvent>>>();

        public ViewManager View
        {
            get
            {
                return ViewManager.instance;
            }
        }
        public ModelManager Model
        {
            get
            {
                return ModelManager.instance;
            }
        }
        public MsgManager Msg
        {
            get
            {
                return MsgManager.instance;
            }
        }

        public void openView<T>() where T : ViewBase, new()
        {
            View.openView<T>();
        }
        public void closeView<T>()
        {
            View.closeView<T>();
        }

        #region 事件
        public void addEvent(string type, Action<FrameEvent> handler)
        {
            List<Action<FrameEvent>> list;
            // A list is created on the first add and is kept even after removeEvent empties it,
            // which is why dispatch also checks Count.
            if (!eventList.TryGetValue(type, out list))
            {
                list = new List<Action<FrameEvent>>();
                eventList.Add(type, list);
            }
            //同一函数只侦听一次
            if (!list.Contains(handler))
            {
                // Matching uses delegate equality, so a lambda created anew on each call counts as
                // a different handler and cannot later be removed by a fresh copy.
                list.Add(handler);
            }
        }
        public void removeEvent(string type, Action<FrameEvent> handler)
        {
            List<Action<FrameEvent>> list;
            if (eventList.TryGetValue(type, out list))
            {
                // Removing a handler that was never added, or one for an unknown type, does
                // nothing.
                list.Remove(handler);
            }
        }
        public void dispatchEvent(string type, object data = null)
        {
            List<Action<FrameEvent>> list;
            if (!eventList.TryGetValue(type, out list) || list.Count == 0)
                return;
            FrameEvent evt = new FrameEvent(type, data);
            //复制列表，派发中移除的函数不再调用
            Action<FrameEvent>[] handlers = list.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                // Handlers added during a dispatch are not in the snapshot and first run on the
                // next dispatch.
                if (list.Contains(handlers[i]))
                {
                    handlers[i](evt);
                }
            }
        }
        #endregion

        /// <summary>
        /// 向服务器发送请求，返回后解析数据、派发"ServerData_"+协议号事件，再调用回调
        /// </summary>
        public void call(string t, Dictionary<string, string> data = null, Action callback = null, Action callback2 = null)
        {
            // Returns at once because the request is only queued. The callbacks run after the
            // reply, and only when ret is 0.
            HttpManage.instance.execute(t, data, callback, callback2);
        }
    }
}
