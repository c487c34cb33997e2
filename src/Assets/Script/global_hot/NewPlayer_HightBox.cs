/*
 * Places and sizes a highlight box from a string of pipe-separated integers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using wage;

/// <summary>
/// 清晰框
/// </summary>
public class NewPlayer_HightBox : MonoBehaviour
{
    public Image Image_img { get; set; }
    public Image Image_tanhao { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public void setValue(string v)
    {
        string[] data = v.Split('|');
        // The string holds x|y|width|height, and y is negated. For example, "10|20|100|50" gives
        // position (10,-20) and size (100,50).
        GetComponent<RectTransform>().anchoredPosition = new Vector2(int.Parse(data[0]), -int.Parse(data[1]));
        GetComponent<RectTransform>().sizeDelta = new Vector2(int.Parse(data[2]), int.Parse(data[3]));
    }
}
