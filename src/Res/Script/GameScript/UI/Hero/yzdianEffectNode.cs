/*
 * Destroys itself when its AnimationEvent component fires, and resets the linked dot to opaque
 * white, undoing YizhuanEffect's fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class yzdianEffectNode : MonoBehaviour
{

    public Image Image_dian;

    void Awake()
    {
        AnimationEvent e = gameObject.GetComponent<AnimationEvent>();
        if (e != null)
        {
            e.action = playEnd;
        }
    }

    void playEnd(int type)
    {
        Destroy(gameObject);
        Image_dian.color = new Color(1f, 1f, 1f, 1f);
        Image_dian = null;
    }
}
