/*
 * A TrainEffect that shows one stat line; format maps its Text and then sets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainEffectProperty : TrainEffect
{
    public Text Text_t1 { get; set; }


    public void format(string text)
    {
        ViewMapping.mapping(this, this.gameObject);

        Text_t1.text = text;


    }
}
