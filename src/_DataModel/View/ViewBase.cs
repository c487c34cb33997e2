/*
 * Base class for screen views that wrap a prefab and are plain objects, not components. On first
 * use, openView builds the prefab from Resources at uiPath, optionally adds a dimmed full-screen
 * backdrop, maps fields with ViewMapping and calls onCreate. It then attaches the object to its
 * ViewManager layer, registers the view with Juggler, and calls onOpen. closeView moves the object
 * into the cache layer and calls onClose, keeping the object for the next open. Subclasses set
 * their layer and flags in initialize and react in the lifecycle hooks.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

using wage;


public class ViewBase : ICycle
{
    public bool isShow
    {
        get
        {
            return _isShow;
        }
    }
    /// <summary>
    /// Stays -1 until a subclass sets it. ViewManager.getLayer creates a layer for whatever ID is
    /// used.
    /// </summary>
    protected int _LayerID = -1;
    public int LayerID
    {
        get
        {
            return _LayerID;
        }
    }
    /// <summary>
    /// When true, opening this view first closes every other shown view on the same layer.
    /// </summary>
    protected bool _isExclusive = true;
    public bool isExclusive
    {
        get
        {
            return _isExclusive;
        }
    }
    protected bool _isNew = true;
    public bool isNew
    {
        get
        {
            return _isNew;
        }
    }
    protected bool _keepOut = true;
    public bool keepOut
    {
        get
        {
            return _keepOut;
        }
    }
    protected bool _quickExit = true;
    protected bool _isShow;

    protected bool _waitSend;
    public bool waitSend
    {
        get
        {
            return _waitSend;
        }
    }
    protected bool _EveryTime;
    public bool EveryTime
    {
        get
        {
            return _EveryTime;
        }
    }

    public string viewName = string.Empty;
    public string uiPath = String.Empty;

    public GameObject gameObject;
    public Transform transform;

    public ViewBase()
    {
        // uiPath defaults to the type name, which openView passes to Resources.Load. initialize
        // runs from this base constructor, before the body of any subclass constructor.
        viewName = this.GetType().ToString();
        uiPath = viewName;
        initialize();
    }

    public virtual void advanceTime(int time)
    {

    }
    //定时刷新
    public virtual void timeRun() { }

    //打开当前界面
    public void openView()
    {
        if (isShow)
            return;

        if (gameObject == null && !string.IsNullOrEmpty(uiPath))
        {
            GameObject go = null;
            UnityEngine.Object original = null;
            original = Resources.Load(uiPath);
            if (original != null)
                go = GameObject.Instantiate(original) as GameObject;
            if (go == null)
            {
                FrameCore.instance.Msg.addMsg("未找到对象：" + uiPath);
                return;
            }
            //显示黑背景
            if (keepOut && go.GetComponent<BoxCollider2D>() == null)
            {
                // 给黑背景创建一个自己的碰撞体和图片
                GameObject keepOutImage = new GameObject("ViewObstructImage");
                keepOutImage.layer = LayerMask.NameToLayer("UI");
                keepOutImage.transform.SetParent(go.transform);
                keepOutImage.transform.SetAsFirstSibling();

                RectTransform rect = keepOutImage.AddComponent<RectTransform>();
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
                rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.pivot = new Vector2(0, 1);
                rect.localScale = new Vector3(1, 1, 1);

                BoxCollider2D bc = keepOutImage.AddComponent<BoxCollider2D>();
                bc.size = new Vector2(Common.W, Common.H);
                // The rect has a top-left pivot, so the centre lies half a width to the right and
                // half a height down.
                bc.offset = new Vector2(Common.W / 2, -Common.H / 2);//将盒子的中心移至画布的中心点
                bc.isTrigger = true;

                // 加载黑背景图片并创建精灵挂载
                var sprite = Resources.Load("Public/panelBack", typeof(Texture2D)) as Texture2D;
                Image i = keepOutImage.AddComponent<Image>();
                i.sprite = Sprite.Create(sprite, new Rect(0f, 0f, sprite.width, sprite.height), new Vector2(0.5f, 0.5f));
                i.transform.SetSiblingIndex(0);
                //点击背景快速关闭界面
                if (_quickExit)
                {
                    QuickExit e = keepOutImage.AddComponent<QuickExit>();
                    e.action = closeView;
                }
            }
            gameObject = go;
            transform = go.transform;
            //将组件值有序的映射到go中
            ViewMapping.mapping(this, go);
            // onCreate runs once per view, because gameObject is kept after closing.
            onCreate();
        }
        showUIGameObject();

        if (waitSend)
        {
            // The object stays hidden behind View_WaitSend on the first open, or on every open
            // when EveryTime is set, until ShowView is called.
            if (isNew || EveryTime)
            {
                gameObject.SetActive(false);
                Core.openView<View_WaitSend>();
            }
        }
        onOpen();
        // isNew is true inside onOpen on the first open only.
        _isNew = false;
    }
    //显示当前UI
    protected void showUIGameObject()
    {
        if (isShow)
        {
            return;
        }

        // This view is not shown yet, so closeLayer leaves it alone and closes only the others on
        // its layer.
        if (isExclusive)
        {
            ViewManager.instance.closeLayer(LayerID);
        }

        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
        rect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.pivot = new Vector2(0, 1);
        rect.localScale = new Vector3(1, 1, 1);
        // getLayer creates the layer on first use. Registering with Juggler is undone in
        // closeView.
        ViewManager.instance.getLayer(LayerID).addChild(gameObject);
        Juggler.instance.addView(this);
        _isShow = true;
    }
    //关闭当前界面
    public virtual void closeView()
    {
        if (!isShow)
            return;

        ViewManager.instance.getLayer(LayerID).removeChild(gameObject);
        Juggler.instance.removeView(this);
        _isShow = false;
        onClose();
    }
    public void ShowView()
    {
        gameObject.SetActive(true);
        // Ends the wait started in openView.
        Core.closeView<View_WaitSend>();
    }
    #region 生命周期
    public FrameCore Core
    {
        get
        {
            return FrameCore.instance;
        }
    }
    protected virtual void initialize()
    {
        
    }
    //界面物体创建后调用
    protected virtual void onCreate()
    {
        
    }
    //界面打开时调用
    protected virtual void onOpen()
    {
        
    }
    //界面关闭时调用
    protected virtual void onClose()
    {
       
    }
    #endregion
}
