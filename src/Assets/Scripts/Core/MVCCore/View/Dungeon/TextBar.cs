/*
 * Puts a line of text into Text_txt and optionally colours one span of it with a rich-text color
 * tag. The input is the text, optionally followed by "|start,length,hex".
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 文字条：显示一段说明，"文字|起点,长度,颜色"时把那一段文字上色
/// </summary>
public class TextBar : MonoBehaviour
{
    public Text Text_txt { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

    public void setText(string value)
    {
        // Without a '|' only list[0] exists and the text is shown unchanged.
        string[] list = value.Split('|');
        string txt = list[0];
        if (list.Length > 1)
        {
            string[] color = list[1].Split(',');
            int start = int.Parse(color[0]);
            int length = int.Parse(color[1]);
            // For "abcdef|2,3,ff0000": Substring(0,2) is "ab", Substring(2,3) is "cde",
            // Substring(5) is "f", giving "ab<color=#ff0000>cde</color>f"; start and length must
            // lie inside the text or Substring throws.
            txt = txt.Substring(0, start) + "<color=#" + color[2] + ">" + txt.Substring(start, length) + "</color>" + txt.Substring(start + length);
        }
        Text_txt.text = txt;
    }
}
