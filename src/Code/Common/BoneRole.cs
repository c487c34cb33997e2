/*
 * Keeps per-character pools of DragonBones role objects and controls the armature each one shows.
 * BoneRes.getRole hands out a pooled RectTransform for a character ID, or builds a new one with an
 * attached BoneRole that loads its armature from the BoneAPI config entry. BoneRes.saveRole
 * returns the object to the pool and parks it in UIRoot's hidden cache layer. BoneRole swaps slot
 * displays for outfits and weapons and switches animations. When a Rigidbody2D is attached, it
 * also moves the object horizontally within the screen width.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

using DragonBones;
using LitJson;

/// <summary>
/// 龙骨角色对象池
/// </summary>
public class BoneRes
{
    /// <summary>
    /// Free role objects keyed by character ID. Each list works as a queue: objects are taken from
    /// index 0 and appended at the end.
    /// </summary>
    static Dictionary<int, List<RectTransform>> BonePool = new Dictionary<int, List<RectTransform>>();
    /// <summary>
    /// fz only affects a newly built object: 1 gives a scale of (200, 200, 1), and -1 mirrors it to
    /// (-200, 200, 1). A pooled object comes back with whatever scale it had when it was saved.
    /// </summary>
    public static RectTransform getRole(int CId, int fz = 1)
    {
        if (!BonePool.ContainsKey(CId))
        {
            BonePool.Add(CId, new List<RectTransform>());
        }
        if (BonePool[CId].Count > 0)
        {
            RectTransform rect = BonePool[CId][0];
            BonePool[CId].RemoveAt(0);
            return rect;
        }
        else
        {
            RectTransform sp = createRoleSP();
            BoneRole b = sp.gameObject.AddComponent<BoneRole>();
            // CreateBone fills api and armature. If the config has no entry for CId, both stay
            // null.
            b.CreateBone(CId);
            sp.localScale = new Vector3(fz * 200, 200, 1);
            return sp;
        }
    }

    public static void saveRole(int CId, RectTransform rect)
    {
        if (!BonePool.ContainsKey(CId))
        {
            BonePool.Add(CId, new List<RectTransform>());
        }
        BonePool[CId].Add(rect);
        // Reparenting under the inactive cache layer hides the object until getRole hands it out
        // again and the caller gives it a new parent.
        UIRoot.instance.addToCache(rect.gameObject);
    }

    static RectTransform createRoleSP()
    {
        GameObject go = new GameObject("RoleSP");
        RectTransform rect = go.AddComponent<RectTransform>();
        // Builds a zero-size rect pinned to its parent's top-left corner, so the role's position
        // is measured from that corner.
        rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
        rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
        rect.anchorMin = new Vector2(0, 1);
        rect.anchorMax = new Vector2(0, 1);
        return rect;
    }
}

/// <summary>
/// 角色龙骨控制，它没有继承自视图基类。作为技能和主界面的角色显示
/// </summary>
public class BoneRole : MonoBehaviour
{
    [HideInInspector]
    public UnityArmatureComponent armature;
    [HideInInspector]
    public BoneAPI api;
    /// <summary>
    /// 换装
    /// </summary>
    /// <param name="list"></param>
    /// <param name="WeaponName"></param>
    public void setSkin(List<string> list, string WeaponName = "")
    {
        // Entry i of list drives the slot named Slot1, Slot2 and so on in order. The string "null"
        // hides a slot by setting displayIndex to -1, and any other value selects the display with
        // exactly that name.
        if(armature)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Slot slot = armature.armature.GetSlot("Slot" + (i + 1));
                //找到对应插槽
                if (slot != null)
                {
                    if (list[i] == "null")
                    {
                        slot.displayIndex = -1;
                    }
                    else
                    {
                        for (int j = 0; j < slot.rawDisplayDatas.Count; j++)
                        {
                            if (slot.rawDisplayDatas[j].name == list[i])
                            {
                                slot.displayIndex = j;
                                break;
                            }
                            // Logged only after the last display has been compared without a
                            // match, and the slot keeps its current display. A slot with no
                            // displays logs nothing.
                            if (j == slot.rawDisplayDatas.Count - 1)
                            {
                                UnityEngine.Debug.Log("***************************************");
                                UnityEngine.Debug.Log("没有找到对应的插槽内容:" + list[i]);
                                UnityEngine.Debug.Log("***************************************");
                            }
                        }
                    }

                }
            }
        }
        //武器部分
        if (!string.IsNullOrEmpty(WeaponName))
        {
            // The weapon is applied after the list, so it overrides a ninth list entry. An
            // unmatched weapon name leaves Slot9 as it was.
            Slot slot = armature.armature.GetSlot("Slot9");
            if (slot != null)
            {
                for (int i = 0; i < slot.rawDisplayDatas.Count; i++)
                {
                    if (slot.rawDisplayDatas[i].name == WeaponName)
                    {
                        slot.displayIndex = i;
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 获取武器名字
    /// </summary>
    /// <param name="equipMent"></param>
    /// <returns></returns>
    public static string getWeaponName(JsonData equipMent)
    {
        // Returns the skin name of the first equipment entry whose WarehouseType is SWORD. Returns
        // an empty string when equipMent is null or holds no sword.
        if (equipMent == null)
        {
            return string.Empty;
        }
        for (int i = 0; i < equipMent.Count; i++)
        {
            EquipmentVO equipp = EquipmentVO.createVO(equipMent[i]);
            EquipSkinAPI eSkin = Config.instance.getApiNode("aabef4974c875cdd487ca52e37dbaeaf", equipp.MouldId) as EquipSkinAPI;
            //武器类型是1
            if (equipp.WarehouseType == WarehouseType.SWORD)
            {
                return eSkin.SkinName;
            }
        }
        return string.Empty;
    }

    public static int SpeedX1 = 50;
    public static int SpeedX2 = 100;
    int speedX = 0;
    /// <summary>
    /// Horizontal margin that Update keeps between the role and either screen edge.
    /// </summary>
    int padding = 50;

    public void CreateBone(int CId)
    {
        api = Config.instance.getApiNode("d790f0e7721581ed25c97eef3f5e9021", CId) as BoneAPI;
        if (api != null)
        {
            //创建动作
            armature = UnityFactory.factory.BuildArmatureComponent(api.ArmatureName, api.ProjectName, api.ProjectName, string.Empty, gameObject);
            // Starts the action named by Action_Normal as soon as the armature exists.
            armature.animation.Play(api.Action_Normal);
        }
    }

    public void ChangeAction(string value)
    {
        //  判断动作是否存在
        if (!armature.animation.HasAnimation(value))
        {
            // A missing action is reported and not played, so the current animation keeps running.
            DeBugProject.ReportException_BugLy("未找到动作", "动作名：" + value, "动作骨骼：" + api.ID);
        }
        if (!string.IsNullOrEmpty(value) && armature.animation.HasAnimation(value))
        {
            armature.animation.Play(value);
        }
    }

    public void ChangeSlot(string name,int index)
    {
        Slot slot = armature.armature.GetSlot(name);
        // The index must be below the slot's display count; otherwise the call does nothing.
        if (slot != null && slot.displayList.Count > index)
        {
            slot.displayIndex = index;
        }
    }

    public void setVelocityX(float x)
    {
        // Reads the current velocity first so the other axis is preserved.
        Vector2 velocity = Velocity();
        velocity.x = x;
        GetComponent<Rigidbody2D>().velocity = velocity;
    }

    public void setVelocityY(float y)
    {
        Vector2 velocity = Velocity();
        velocity.y = y;
        GetComponent<Rigidbody2D>().velocity = velocity;
    }

    public Vector2 Velocity()
    {
        return GetComponent<Rigidbody2D>().velocity;
    }
    void Update()
    {
        // Only objects with a Rigidbody2D move. The x position advances by speedX per second and
        // is clamped to [padding, Common.W - padding]. For example, with padding 50 and a width of
        // 1280, x stays between 50 and 1230.
        if (GetComponent<Rigidbody2D>() != null)
        {            
            setVelocityX(speedX);

            var bone = transform.localPosition;
            bone.x += speedX * Time.deltaTime;
            bone.x = Math.Max(Math.Min(Common.W - padding, bone.x), padding);
            transform.localPosition = bone;
        }
    }    
}
