/*
 * Lazily created singleton that forwards message and battle-text requests to the View_Message
 * view; its cycle hooks do nothing.
 */
using UnityEngine;

/// <summary>
/// 消息管理器
/// </summary>
public class MsgManager : ICycle
{
    private static MsgManager _instance;

    public MsgManager() { }

    public static MsgManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new MsgManager();
            return _instance;
        }
    }
    /// <summary>
    /// Not cached, so each call uses whatever getView returns at that moment.
    /// </summary>
    private View_Message view { get { return wage.FrameCore.instance.View.getView<View_Message>(); } }

    /// <summary>
    /// 增加消息
    /// </summary>
    /// <param name="msg"></param>
    public void addMsg(string msg)
    {
        view.addMsg(msg);
    }

    /// <summary>
    /// 增加战斗文字
    /// </summary>
    public void addBattleText(string value, Vector3 ver, int type, Color textcolor)
    {
        view.addBattleText(value, ver, type, textcolor);
    }

    public void advanceTime(int time)
    {
    }

    public void timeRun()
    {
    }
}
