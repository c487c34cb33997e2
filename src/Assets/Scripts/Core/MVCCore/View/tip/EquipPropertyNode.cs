/*
 * One attribute row of an equipment tip, with icon, name and value children. The row starts hidden
 * and is shown by setData, which formats a signed number, or by setData1, which shows a ready-made
 * string. A null icon hides the row in both.
 */
using wage;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 属性节点
/// </summary>
public class EquipPropertyNode : MonoBehaviour
{

    public Image Image_sxicon { get; set; }

    public Text Text_sxname { get; set; }

    public Text Text_sxvalue { get; set; }


    void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    ///  外部调用设置组件
    /// </summary>
    /// <param name="icon">头像</param>
    /// <param name="name">名字</param>
    /// <param name="value">数量</param>
    public void setData(string icon = null, string name = null, int value = 0, string notation = "")
    {
        if (icon != null)
        {
            this.gameObject.SetActive(true);

            // Each child is optional; a prefab missing one still gets the others filled.
            if (this.Image_sxicon != null)
            {
                // Icons load from the proicon folder by name, so icon_2 becomes icon_2.png there.
                this.Image_sxicon.sprite = Assets.getSprite("Assets/Resources/Public/proicon/" + icon + ".png");
            }

            if (this.Text_sxname != null)
            {
                this.Text_sxname.text = name;
            }

            if (this.Text_sxvalue != null)
            {
                // Negative values are red and carry their own minus sign; others are white with a
                // plus. For example, 12 with notation % gives +12%, -5 gives -5, and 0 gives +0.
                if (value < 0)
                {
                    this.Text_sxvalue.color = new Color(1,0,0);
                    this.Text_sxvalue.text = value.ToString() + notation;
                }
                else
                {
                    this.Text_sxvalue.color = new Color(1, 1, 1);
                    this.Text_sxvalue.text = "+" + value.ToString() + notation;
                }
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    ///  外部调用设置组件
    /// </summary>
    /// <param name="icon">头像</param>
    /// <param name="name">名字</param>
    /// <param name="value">数量</param>
    public void setData1(string icon = null, string name = null, string value = "0")
    {
        if (icon != null)
        {
            this.gameObject.SetActive(true);

            if (this.Image_sxicon != null)
            {
                this.Image_sxicon.sprite = Assets.getSprite("Assets/Resources/Public/proicon/" + icon + ".png");
            }

            if (this.Text_sxname != null)
            {
                this.Text_sxname.text = name;
            }

            if (this.Text_sxvalue != null)
            {
                // The text color is left unchanged here, so a row last colored red by setData
                // stays red.
                this.Text_sxvalue.text = value;
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
