/*
 * Shows a listing price together with its currency styling.
 */
using UnityEngine;
using UnityEngine.UI;
using wage;

public class TrainNode_zu3 : MonoBehaviour
{

    public Image Image_goldback { get; set; }
    public Image Image_diam { get; set; }
    public Text Text_price { get; set; }

    void Awake()
    {
        ViewMapping.mapping(this, this.gameObject);
    }

    public void setData(int type,int price)
    {
        // Type 1 gets the diamond icon with yellow text; any other type, 0 included, gets the gold
        // background with green text.
        if(type==1)
        {
            Image_diam.gameObject.SetActive(true);
            Image_goldback.gameObject.SetActive(false);
            Text_price.color = new Color(1, 1, 0);
            Text_price.text = price.ToString();
        }
        else
        {
            Image_diam.gameObject.SetActive(false);
            Image_goldback.gameObject.SetActive(true);
            Text_price.color = new Color(0, 1, 0);
            Text_price.text = price.ToString();
        }
    }
}
