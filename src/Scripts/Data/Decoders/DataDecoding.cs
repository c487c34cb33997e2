/*
 * Base class for the response decoders. decode merges a "User" object into the player and queues
 * "Reward" items with an Alert_Reward popup. Subclasses that call base.decode get this handling;
 * the others skip it. The helpers read request parameters and int fields and patch heroes and
 * equipment already held in the model.
 */
using System.Collections.Generic;
using LitJson;
using wage;

//解析器基类：返回数据带"User"时更新玩家数据，带"Reward"时显示获得的物品
public class DataDecoding : IDataDecoding
{
    protected ModelData model
    {
        // Fetched from FrameCore on each access, with no field cache.
        get { return FrameCore.instance.Model.getModel<ModelData>(); }
    }

    public virtual void decode(JsonData data)
    {
        if (Unit.hasKey(data, "User"))
        {
            VO.update(model.user, data["User"], typeof(UserVO));
        }
        if (Unit.hasKey(data, "Reward"))
        {
            // AddRange adds to whatever rewards are already in the list.
            model.rewardList.AddRange(RewardVO.createVoList(data["Reward"].ToString()));
            // A missing "Msg" leaves the message empty.
            model.rewardMsg = Unit.hasKey(data, "Msg") ? data["Msg"].ToString() : string.Empty;
            FrameCore.instance.openView<Alert_Reward>();
        }
    }

    //请求参数，没有时为空
    protected string param(string key)
    {
        Dictionary<string, string> p = ServerData.instance.param;
        string v;
        // A null parameter table or a missing key both give an empty string, so tests like
        // param("type") == "4" are false then.
        return p != null && p.TryGetValue(key, out v) ? v : string.Empty;
    }

    protected static int getInt(JsonData data, string key)
    {
        // The key must exist and hold an integer value, or indexing or int.Parse throws.
        return int.Parse(data[key].ToString());
    }

    //用返回的英雄更新英雄列表中和当前选中的同一英雄
    protected void updateHero(JsonData value)
    {
        int id = getInt(value, "Id");
        // The list entry is updated in place, so views holding that object see the new values.
        HeroVO vo = model.heroList.Find(i => i.Id == id);
        if (vo != null)
        {
            HeroVO.createVO(value, vo);
        }
        // The selected hero is updated separately only when it is a different object with the same
        // Id, so a shared object is not updated twice.
        if (model.HeroindexVO != null && model.HeroindexVO != vo && model.HeroindexVO.Id == id)
        {
            HeroVO.createVO(value, model.HeroindexVO);
        }
    }

    //用返回的装备更新仓库中和当前选中的同一装备
    protected void updateEquip(JsonData value)
    {
        int id = getInt(value, "Id");
        EquipmentVO vo = model.EquipmentList.Find(i => i.Id == id);
        if (vo != null)
        {
            VO.update(vo, value, typeof(EquipmentVO));
        }
        // Same rule as updateHero: a separate object with the same Id is updated too.
        if (model.EquipVO != null && model.EquipVO != vo && model.EquipVO.Id == id)
        {
            VO.update(model.EquipVO, value, typeof(EquipmentVO));
        }
    }
}
