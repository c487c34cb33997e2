/*
 * Adds or reuses an Outline on a UI object and sets its colour and width.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 界面效果
/// </summary>
public class Effects
{
    /// <summary>
    /// 给文字加描边，size为描边宽度
    /// </summary>
    public static void outline(GameObject go, Color color, float size)
    {
        Outline outline = go.GetComponent<Outline>();
        if (outline == null)
        {
            outline = go.AddComponent<Outline>();
        }
        outline.effectColor = color;
        // The offset (size, -size) draws the outline to the right and below; size 2 gives (2, -2).
        outline.effectDistance = new Vector2(size, -size);
    }
}
