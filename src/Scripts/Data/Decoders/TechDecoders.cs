/*
 * Decoders for research and hero skills, replacing the whole science record or just its skill list
 * or new mark.
 */
using LitJson;

//科技：研发、升级、重置、查看
public class _1101 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        // Each response replaces the whole science record.
        model.science = ScienceVO.createVO(data);
        //升级后新解锁的主角技能
        if (Unit.hasKey(data, "UnLockSkill"))
        {
            Alert.unLockSkill(data["UnLockSkill"]);
        }
    }
}

//打开科技界面
public class _1107 : _1101
{
}

//设置主角技能：技能列表
public class _1104 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // A full ScienceVO is parsed only for its skilllist, and model.science must already exist.
        model.science.skilllist = ScienceVO.createVO(data).skilllist;
    }
}

//查看主角技能页：新技能标记
public class _1106 : DataDecoding
{
    public override void decode(JsonData data)
    {
        model.science.NewSkill = getInt(data, "NewSkill");
    }
}
