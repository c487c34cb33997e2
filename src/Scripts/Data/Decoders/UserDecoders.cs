/*
 * Decoders for player data, the wallet, the message center and friends, merging into the user or
 * adding, updating or removing list entries by Id.
 */
using LitJson;

//验证授权：玩家数据
public class _9999 : DataDecoding
{
    public override void decode(JsonData data)
    {
        VO.update(model.user, data, typeof(UserVO));
        // NewMail changes only when the key is present, so a response without it keeps the old
        // value.
        if (Unit.hasKey(data, "NewMail"))
        {
            model.NewMail = getInt(data, "NewMail") == 1;
        }
    }
}

//玩家数据
public class _1001 : _9999
{
}

//钱袋：Wallet
public class _1002 : DataDecoding
{
    public override void decode(JsonData data)
    {
        VO.update(model.user, data, typeof(UserVO));
    }
}

//收取钱袋：getGold，Wallet清零
public class _1003 : _1002
{
}

//领取消息奖励：更新该消息
public class _1004 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        // getInt runs for each element the lambda checks; the first match is updated in place.
        MsgCenterVO vo = model.MsgCenterList.Find(i => i.Id == getInt(data, "Id"));
        if (vo != null)
        {
            VO.update(vo, data, typeof(MsgCenterVO));
        }
    }
}

//未使用
public class _2001 : DataDecoding
{
}

//消息列表：分页追加，打开时由界面清空
public class _2003 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // The response is a top-level array and its messages are appended.
        for (int i = 0; i < data.Count; i++)
        {
            model.MsgCenterList.Add(MsgCenterVO.createVO(data[i]));
        }
    }
}

//同意/拒绝好友申请、组队邀请：移除该消息
public class _6002_6004 : DataDecoding
{
    public override void decode(JsonData data)
    {
        int id = getInt(data, "Id");
        // Removes every message with that Id, and does nothing when none match.
        model.MsgCenterList.RemoveAll(i => i.Id == id);
    }
}

//好友列表：分页追加，打开时由界面清空
public class _6003 : DataDecoding
{
    public override void decode(JsonData data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            // Friends are appended page by page and cleared by the view.
            model.Friendlist.Add(FriendVO.createVO(data[i]));
        }
    }
}

//未使用
public class _9998 : DataDecoding
{
}
