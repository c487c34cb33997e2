/*
 * Shows one buff icon in battle: format picks the sprite by buff type, formatPosition places it in
 * the row, and playAction plays Animator states. The AnimationEvent callback sends an ended appear
 * animation back to idle. After a remove animation it destroys the icon and fires removeicon once,
 * so the owner can lay out its row again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
/// <summary>
/// 战斗中的buff图标
/// </summary>
public class BattleBuffIcon : MonoBehaviour
{
    public Animator animator;

    public int bufftype = 1;
    public Action removeicon;

    void Awake()
    {
        AnimationEvent evt = this.gameObject.GetComponent<AnimationEvent>();
        if (evt != null)
        {
            evt.action = playEnd;
        }
        animator = this.gameObject.GetComponent<Animator>();
    }

    private void playEnd(int type)
    {
        // Event type 1 marks the end of the appear animation; any other value is taken as the end
        // of removal.
        if (type == 1)
        {//结束待机
            playAction(0);
        }
        else
        {//结束移除
            Destroy(this.gameObject);
            if (this.removeicon != null)
            {
                removeicon();
                // Cleared after the call so the callback fires at most once.
                removeicon = null;
            }
        }
    }

    public void format(int type)
    {
        bufftype = type;
        string src = "Assets/Resources/UIRes/Battle/buff_bd.png";
        switch (type)
        {
            case 1:
                src = "Assets/Resources/UIRes/Battle/buff_bd.png";
                break;
            case 2:
                src = "Assets/Resources/UIRes/Battle/buff_zs.png";
                break;
            case 3:
                src = "Assets/Resources/UIRes/Battle/buff_mb.png";
                break;
        }
        this.gameObject.GetComponent<Image>().sprite = Assets.getSprite(src);
    }

    public void formatPosition(int p)
    {
        // Icons step 18 units right per slot with slot 1 at x 0, so slot 0 sits at -18 and slot 3
        // at 36.
        this.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((p - 1) * 18, 0);
    }
    //播放动作type 1出现，2移除，0待机
    public void playAction(int type)
    {
        if (animator != null)
        {
            string action = "default";
            switch (type)
            {
                case 0:
                    action = "default";
                    break;
                case 1:
                    action = "getbuff";
                    break;
                case 2:
                    action = "removebuff";
                    break;
            }
            animator.Play(action, -1, 0);
        }
    }
}
