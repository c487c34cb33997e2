/*
 * Maps the panel shown for price type 0; it holds no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

public class TrainNode_zu1 : MonoBehaviour
{

    public Image Image_huakuai { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
    }
}
