/*
 * Decoders named by request code turn server JSON into HeroVO entries and fields on the shared
 * model. The list replies append page by page, training and retiring edit heroList in place, and
 * the mutation pair copies matching int fields into Model_YiZhuan by reflection. _4011 inherits
 * that copy unchanged.
 */
using System.Collections.Generic;
using System.Reflection;
using LitJson;

//英雄列表：id大于0为好友的英雄，否则为自己的英雄；分页追加，打开时由界面清空
public class _4001 : DataDecoding
{
    public override void decode(JsonData data)
    {
        int id;
        // A missing or non-numeric id parses to 0, which selects the player's own list.
        int.TryParse(param("id"), out id);
        List<HeroVO> list = id > 0 ? model.FriendHerolist : model.heroList;
        for (int i = 0; i < data.Count; i++)
        {
            list.Add(HeroVO.createVO(data[i]));
        }
    }
}

//训练：新英雄放在英雄列表最前
public class _4002 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        model.newTrainHero = HeroVO.createVO(data);
        // Inserted at index 0 so the trained hero comes first. newTrainHero and the list entry are
        // the same object.
        model.heroList.Insert(0, model.newTrainHero);
    }
}

//退役：移出英雄列表，显示退役所得
public class _4003 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        int id = getInt(data, "Id");
        // The hero is looked up before removal so the popup still has it. If no hero matches,
        // nothing is removed and no popup is shown.
        HeroVO hero = model.heroList.Find(i => i.Id == id);
        model.heroList.RemoveAll(i => i.Id == id);
        if (hero != null)
        {
            Alert.TuiYiResult(hero, data);
        }
    }
}

//训练费用
public class _4004 : DataDecoding
{
    public override void decode(JsonData data)
    {
        model.TrainGold = getInt(data, "TrainGold");
        model.TrainDiam = getInt(data, "TrainDiam");
    }
}

//导师和徒弟
public class _4005 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // Both keys must be present. Each reply replaces the two lists rather than appending to
        // them.
        model.heroMentorList = createList(data["Mentors"]);
        model.heroDiscipleList = createList(data["Disciples"]);
    }

    List<HeroVO> createList(JsonData value)
    {
        List<HeroVO> list = new List<HeroVO>();
        for (int i = 0; i < value.Count; i++)
        {
            list.Add(HeroVO.createVO(value[i]));
        }
        return list;
    }
}

//换装备后的属性预览
public class _4006 : DataDecoding
{
    public override void decode(JsonData data)
    {
        model.previewHero = HeroVO.createVO(data);
    }
}

//设置主力：更新英雄
public class _4007 : DataDecoding
{
    public override void decode(JsonData data)
    {
        updateHero(data);
    }
}

//异转结果：同名字段写入Model_YiZhuan
public class _4010 : DataDecoding
{
    public override void decode(JsonData data)
    {
        Model_YiZhuan yz = wage.FrameCore.instance.Model.getModel<Model_YiZhuan>();
        // Only public int fields whose names match keys in data are written. All other fields keep
        // their previous values, so a reply with fewer keys updates only those fields.
        foreach (FieldInfo f in typeof(Model_YiZhuan).GetFields())
        {
            if (f.FieldType == typeof(int) && Unit.hasKey(data, f.Name))
            {
                f.SetValue(yz, getInt(data, f.Name));
            }
        }
    }
}

//异转之石：count，allcount，time
public class _4011 : _4010
{
}

//可雇佣的导师：分页追加，打开时由界面清空
public class _4103 : DataDecoding
{
    public override void decode(JsonData data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            model.trainherolist.Add(TrainHeroVO.createVO(data[i]));
        }
    }
}
