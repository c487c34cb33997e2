/*
 * Decoders for the forge and warehouse responses, each adding to, replacing, removing or patching
 * its list in the model.
 */
using LitJson;

//锻造图纸：打开时由界面清空
public class _7001 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // Some of these decoders call base.decode for User and Reward data and some do not, e.g.
        // _8002.
        base.decode(data);
        JsonData list = data["List"];
        for (int i = 0; i < list.Count; i++)
        {
            // Items are appended; the list is cleared by the view, not here.
            model.fslist.Add(ForgescrollVO.createVO(list[i]));
        }
    }
}

//锻造出的装备
public class _7002 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        // Replaced with the equipment built from the whole response.
        model.ForgeEquip = EquipmentVO.createVO(data);
    }
}

//未使用
public class _7003 : DataDecoding
{
}

//仓库：type 4材料替换，1-3装备追加（打开时由界面清空）
public class _8001 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        JsonData list = data["List"];
        // The request's type parameter picks the list: "4" clears and refills materials, any other
        // value or a missing one appends equipment.
        if (param("type") == "4")
        {
            model.MaterialList.Clear();
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (param("type") == "4")
            {
                model.MaterialList.Add(MaterialVO.createVO(list[i]));
            }
            else
            {
                model.EquipmentList.Add(EquipmentVO.createVO(list[i]));
            }
        }
    }
}

//装备/卸下：更新英雄的装备
public class _8002 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // No base.decode here, so User or Reward keys in this response are not processed.
        updateHero(data);
    }
}

//分解：移出仓库
public class _8003 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        int id = getInt(data, "Id");
        // RemoveAll drops every entry with that Id and does nothing when none match.
        model.EquipmentList.RemoveAll(i => i.Id == id);
    }
}

//修理：更新耐久
public class _8004 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        updateEquip(data);
    }
}
