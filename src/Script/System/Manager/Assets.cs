/*
 * Loads sprites from Resources by an asset-style path and caches them by lowercased path. The
 * helper methods build the paths for equipment, material, currency, skill and maze images.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图片资源：按资源路径（Assets/Resources/...png）取精灵
/// </summary>
public class Assets
{
    /// <summary>
    /// Shared by every caller for the whole run; entries are never removed.
    /// </summary>
    private static Dictionary<string, Sprite> spriteList = new Dictionary<string, Sprite>();

    public static Sprite getSprite(string url)
    {
        // Lowercasing makes "Assets/..." and "assets/..." share one cache entry.
        string name = url.ToLower();
        Sprite sprite;
        if (spriteList.TryGetValue(name, out sprite))
            return sprite;
        //去掉"assets/resources/"和扩展名
        string path = url;
        if (name.StartsWith("assets/resources/"))
            path = path.Substring(17);
        // A dot at index 0 is not treated as an extension.
        if (path.LastIndexOf('.') > 0)
            path = path.Substring(0, path.LastIndexOf('.'));
        sprite = Resources.Load<Sprite>(path);
        // Failed loads are not cached, so a missing sprite is looked up again on each call and
        // returns null.
        if (sprite != null)
            spriteList[name] = sprite;
        return sprite;
    }
    //图标路径 1装备 2材料 3货币
    public static string getIconUrl(int type, int id)
    {
        switch (type)
        {
            case 1:
                return "Assets/Resources/Public/Equip/" + id + ".png";
            case 2:
                return "Assets/Resources/Public/Material/" + id + ".png";
            // Type 3 and any unknown type both map to the currency folder.
            default:
                return "Assets/Resources/Public/Currency/" + id + ".png";
        }
    }
    public static Sprite getEquipSprite(int id)
    {
        return getSprite(getIconUrl(1, id));
    }
    public static Sprite getMateriaSprite(int id)
    {
        return getSprite(getIconUrl(2, id));
    }
    public static Sprite getCurrencySprite(int id)
    {
        return getSprite(getIconUrl(3, id));
    }
    public static Sprite getSkillSprite(int id)
    {
        return getSprite("Assets/Resources/Public/Skill/" + id + ".png");
    }
    //迷宫图片 1节点 2背景 3阵型背景 4战斗背景
    public static Sprite getMazeIcon(int id, int type)
    {
        // The type comes before the id in the file name, e.g. type 2 and id 7 give maze2_7.png.
        return getSprite("Assets/Resources/UIRes/Dungeon/maze" + type + "_" + id + ".png");
    }
}
