/*
 * Test component that wires two health-bar views to input fields and buttons. On Awake it maps its
 * properties from the object's children, adds a View_BloodBar to each bar canvas, and hooks the
 * left and right buttons to format and add handlers. The handlers parse the fields with int.Parse,
 * which throws on empty or non-numeric text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;

//测试脚本
public class test2 : MonoBehaviour
{

    public Canvas Canvas_BloodBar1 { get; set; }

    public Canvas Canvas_BloodBar2 { get; set; }

    View_BloodBar BloodBar1;

    View_BloodBar BloodBar2;

    public Button left_format { get; set; }
    public Button left_addNum { get; set; }
    public InputField left_InputField_totle { get; set; }
    public InputField left_InputField_change { get; set; }
    public Button right_format { get; set; }
    public Button right_addNum { get; set; }
    public InputField right_InputField_totle { get; set; }
    public InputField right_InputField_change { get; set; }
    void Awake()
    {
        ViewMapping.mapping(this, gameObject);
        BloodBar1 = Canvas_BloodBar1.gameObject.AddComponent<View_BloodBar>();

        BloodBar2 = Canvas_BloodBar2.gameObject.AddComponent<View_BloodBar>();

        left_format.onClick.AddListener(formatLeft);
        right_format.onClick.AddListener(formatRight);

        left_addNum.onClick.AddListener(leftadd);
        right_addNum.onClick.AddListener(rightadd);
    }
    void formatLeft()
    {
        // The left format button runs Unit.getSplitValue on the two fields, while the right one
        // calls formatData on its bar.
        Unit.getSplitValue(int.Parse(left_InputField_totle.text), int.Parse(left_InputField_change.text));
    }
    void formatRight()
    {
        BloodBar2.formatData(int.Parse(right_InputField_totle.text), int.Parse(right_InputField_change.text));
    }
    void leftadd()
    {
        BloodBar1.UpdataBlood(int.Parse(left_InputField_change.text));
    }
    void rightadd()
    {
        BloodBar2.UpdataBlood(int.Parse(right_InputField_change.text));
    }
}
