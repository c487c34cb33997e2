/*
 * Decoders for the tavern: a hero list page with its timers, the recruit result code and the free
 * recruit time.
 */
using LitJson;

//酒馆英雄：分页追加，切换页签时由界面清空
public class _3001 : DataDecoding
{
    public override void decode(JsonData data)
    {
        JsonData list = data["List"];
        for (int i = 0; i < list.Count; i++)
        {
            // Pages are appended; the view clears the list when the tab changes.
            model.pubHerolist.Add(HeroVO.createVO(list[i]));
        }
        model.pubTime = getInt(data, "pubTime");
        model.pubFreeTime = getInt(data, "pubFreeTime");
    }
}

//招募：1被买走 2血钻不足 3金币不足 4成功
public class _3002 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        // Stores the code 1 to 4 described above for the view to read.
        model._3002Msg = getInt(data, "_3002Msg");
    }
}

//免费招募
public class _3003 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // Only the free recruit time changes; the hero list is left alone.
        model.pubFreeTime = getInt(data, "pubFreeTime");
    }
}
