/*
 * Base class for confirm-style popups. onCreate wires okBut to okClick and close to closeView
 * whenever they are assigned. okClick runs okCallBack before closing, so subclasses either
 * override okClick or set okCallBack.
 */
#region

using System;
using UnityEngine.UI;
using wage;

#endregion

public class AlertBase : ViewBase
{
    public int ButType;
    public Action okCallBack;

    public Button okBut { get; set; }

    public Button close { get; set; }

    protected override void onCreate()
    {
        if (okBut != null)
        {
            okBut.onClick.AddListener(okClick);
        }

        if (close != null)
        {
            close.onClick.AddListener(closeView);
        }
    }

    protected virtual void okClick()
    {
        if (okCallBack != null)
        {
            okCallBack();
        }

        closeView();
    }
}
