/*
 * Component that holds the text element a floating message node displays.
 */
using UnityEngine;
using wage;
using UnityEngine.UI;

public class View_MsgNode : MonoBehaviour
{

    public Text msg { get; set; }
}
