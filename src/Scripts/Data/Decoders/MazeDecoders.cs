/*
 * Decoders for adventures. Region and event lists are rebuilt from each response, and handling,
 * dropping or switching events calls 9002 again to refresh the event list.
 */
using LitJson;
using wage;

//去过的冒险区域
public class _9001 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // Cleared first, so each response replaces the visited regions.
        model.advenList.Clear();
        for (int i = 0; i < data.Count; i++)
        {
            model.advenList.Add(AdvenVO.createVO(data[i]));
        }
    }
}

//冒险事件
public class _9002 : DataDecoding
{
    //切换区域后事件列表播放进入动画
    public static bool isExchange = false;

    public override void decode(JsonData data)
    {
        JsonData list = data["List"];
        model.advenEventList.Clear();
        for (int i = 0; i < list.Count; i++)
        {
            model.advenEventList.Add(AdvenEventVO.createVO(list[i]));
        }
        // The event timers come from the same response, so the list and the times stay in step.
        model.eventTime = getInt(data, "eventTime");
        model.maxEventTime = getInt(data, "maxEventTime");
    }
}

//区域信息
public class _9003 : DataDecoding
{
    public override void decode(JsonData data)
    {
        model.advenInfo = AdvenInfoVO.createVO(data);
    }
}

//处理事件：刷新事件列表
public class _9004 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        // The list is refreshed from the server instead of being edited here.
        FrameCore.instance.call("9002");
    }
}

//放弃事件：移出事件列表，刷新事件列表
public class _9005 : DataDecoding
{
    public override void decode(JsonData data)
    {
        int id = getInt(data, "Id");
        // The event is dropped at once, before the 9002 refresh comes back.
        model.advenEventList.RemoveAll(i => i.Id == id);
        FrameCore.instance.call("9002");
    }
}

//切换冒险区域：取新区域的事件
public class _9007 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // The response is the user object itself, so it updates the player directly and not
        // through the "User" key.
        VO.update(model.user, data, typeof(UserVO));
        // The flag is set before the 9002 refresh.
        _9002.isExchange = true;
        FrameCore.instance.call("9002");
    }
}

//战斗：战报交给战斗界面
public class _9008 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        // The raw JSON is kept whole for the battle view to read.
        model.battleJsonData = data;
    }
}
