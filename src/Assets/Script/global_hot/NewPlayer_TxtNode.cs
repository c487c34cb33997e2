/*
 * NewPlayer_TxtNode only maps its image and text. printTxt reveals a string one character at a
 * time. print sizes the label and its containers and resets the state; advanceTime, called once
 * per tick, appends a character every printTime ticks and invokes the callback once everything is
 * shown. getColorChar appends each character, wraps the characters inside configured ranges in red
 * tags, and resizes the label and both containers to fit. stop flushes the rest of the string at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using wage;

/// <summary>
/// 文本渲染
/// </summary>
public class NewPlayer_TxtNode : MonoBehaviour
{
    public Image Image_back { get; set; }
    public Text Text_txt { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
    }

}




/// <summary>
/// 文字输出
/// </summary>
public class printTxt
{
    /// <summary>
    /// 文本父物体
    /// </summary>
    public GameObject go;
    /// <summary>
    /// 文本底
    /// </summary>
    public Image txtBack;
    /// <summary>
    /// 文字
    /// </summary>
    public Text label;
    /// <summary>
    /// 完整字
    /// </summary>
    string str;
    /// <summary>
    /// 开始发射
    /// </summary>
    bool start;
    /// <summary>
    /// 发射间隔
    /// </summary>
    int printTime;
    /// <summary>
    /// 循环后回调
    /// </summary>
    System.Action callFun;
    /// <summary>
    /// 帧计数
    /// </summary>
    int outFrame = 0;
    /// <summary>
    /// 位置颜色
    /// </summary>
    List<List<int>> color;
    /// <summary>
    /// 当前位置
    /// </summary>
    int index = 0;
    /// <summary>
    /// 当前字符串
    /// </summary>
    string totalStr;

    /// <summary>
    /// 开始输出文章
    /// </summary>
    /// <param name="str"></param>
    /// <param name="printTime"></param>
    /// <param name="start"></param>
    /// <param name="call"></param>
    public void print(string str, int printTime = 4, bool start = true, System.Action call = null)
    {
        // The input has the form text|start,len&start,len, where the part after the pipe is
        // optional and lists the ranges to colour red.
        string[] data = str.Split('|');
        int width = Unit.getTextWidth(data[0], 14);

        // The width is measured at size 14 and capped at 270, and the height starts at 16. Width
        // 300 gives a 270x16 label and 300x46 containers.
        Vector2 vector = new Vector2(width > 270 ? 270 : width, 16);
        label.GetComponent<RectTransform>().sizeDelta = vector;
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(vector.x + 30, vector.y + 30);
        txtBack.GetComponent<RectTransform>().sizeDelta = new Vector2(vector.x + 30, vector.y + 30);

        index = 0;
        // The reveal state is reset here, but outFrame is not, so the first character's timing
        // depends on earlier ticks.
        totalStr = string.Empty;
        label.text = string.Empty;
        color = null;
        this.str = data[0];
        this.callFun = call;
        this.start = start;
        this.printTime = printTime;
        if (data.Length == 2 && data[1] != string.Empty)
        {
            color = new List<List<int>>();
            string[] tempColor = data[1].Split('&');
            // Empty segments, such as one left by a trailing '&', are skipped.
            for (int i = 0; i < tempColor.Length; i++)
            {
                if (tempColor[i] != string.Empty)
                {
                    string[] s1 = tempColor[i].Split(',');
                    color.Add(new List<int>());
                    color[color.Count - 1].Add(int.Parse(s1[0]));
                    color[color.Count - 1].Add(int.Parse(s1[1]));
                }
            }
        }
    }
    /// <summary>
    /// 停止输出
    /// </summary>
    public void stop()
    {
        // Appends every remaining character at once, so the label ends up holding the full text.
        while (index != str.Length)
        {
            getColorChar();
            index++;
        }
        start = false;
        // Clearing callFun means the callback is not invoked after stop.
        callFun = null;
        label = null;
        color = null;
    }
    /// <summary>
    /// 是否输出完成
    /// </summary>
    /// <returns></returns>
    public bool IsComplete()
    {
        return index == str.Length;
    }

    /// <summary>
    /// 刷新时间
    /// </summary>
    /// <param name="time"></param>
    public void advanceTime(int time)
    {
        if (start)
        {
            outFrame++;
            // With printTime 4, characters appear on ticks 4, 8, 12 and so on. The callback fires
            // on the first multiple after the last character, and only once, because start becomes
            // false.
            if (outFrame % printTime == 0)
            {
                if (index != str.Length)
                {
                    getColorChar();
                    index++;
                }
                else
                {
                    start = false;
                    callFun?.Invoke();
                }

            }
        }
    }
    /// <summary>
    /// 改变颜色
    /// </summary>
    void getColorChar()
    {
        if (color != null)
        {
            for (int i = 0; i < color.Count; i++)
            {
                // A range covers start through start+len-1, so "2,3" colours the characters at 2,
                // 3 and 4.
                if (index >= color[i][0] && index <= color[i][0] + color[i][1] - 1)
                {
                    totalStr += "<color=#ff0000>" + str.Substring(index, 1) + "</color>";
                    if (index == color[i][0] + color[i][1] - 1)
                    {
                        // A range is removed after its last character. When none remain, color
                        // becomes null and later characters take the plain branch.
                        color.RemoveAt(i);
                        if (color.Count == 0)
                        {
                            color = null;
                        }
                    }
                    break;
                }
                else
                {
                    // A character outside every range is appended plainly only after the last
                    // range has been checked, so it is added once.
                    if (i == color.Count - 1)
                    {
                        totalStr += str.Substring(index, 1);
                    }
                }

            }
        }
        else
        {
            string s = str.Substring(index, 1);
            // The letter 'n' becomes a line break only in the plain branch, so while colour ranges
            // remain it prints as itself.
            if (s == "n")
            {
                s = "\n";
            }
            totalStr += s;
        }

        label.text = totalStr;
        // The layout is refreshed first so that sizeDelta reflects the new text before the two
        // containers are set 30 larger.
        label.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        Vector2 v = new Vector2(label.rectTransform.sizeDelta.x + 30, label.rectTransform.sizeDelta.y + 30);
        RectTransform rt = go.GetComponent<RectTransform>();
        RectTransform rt2 = txtBack.GetComponent<RectTransform>();
        rt2.sizeDelta = v;
        rt.sizeDelta = v;
    }
}
