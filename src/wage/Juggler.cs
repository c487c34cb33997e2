/*
 * Per-frame driver that turns seconds into whole milliseconds, carrying the fraction between
 * frames. It advances the model manager, the sound manager and every registered view by that
 * amount. Each full 1000 ms accumulated also runs timeRun once on the models and the views.
 */
using System.Collections.Generic;

//帧驱动：推进显示中的界面、模型和声音，每秒定时刷新一次
public class Juggler
{
    private static Juggler _instance;
    public static Juggler instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Juggler();
            }
            return _instance;
        }
    }
    //显示中的界面
    private List<ViewBase> viewList = new List<ViewBase>();
    //未满1毫秒的时间
    private float restTime;
    //距上次定时刷新的毫秒数
    private int secondTime;

    public void addView(ViewBase view)
    {
        if (!viewList.Contains(view))
        {
            viewList.Add(view);
        }
    }
    public void removeView(ViewBase view)
    {
        viewList.Remove(view);
    }
    //每帧调用，deltaTime单位秒
    public void Run(float deltaTime)
    {
        // Example: three frames of 0.0167 s pass 16, 17 and 17 ms, with 0.1 ms carried forward.
        restTime += deltaTime * 1000f;
        int time = (int)restTime;
        restTime -= time;
        secondTime += time;

        ModelManager.instance.advanceTime(time);
        //声音管理：背景音乐淡入淡出
        if (SoundManager.instance != null)
        {
            SoundManager.instance.advanceTime(time);
        }
        //复制列表，避免刷新时打开关闭界面
        List<ViewBase> list = new List<ViewBase>(viewList);
        foreach (ViewBase v in list)
        {
            // Skips views that an earlier view's update removed during this frame; views added
            // during the frame start on the next one.
            if (viewList.Contains(v))
            {
                v.advanceTime(time);
            }
        }
        // This is a loop, so a single 2500 ms step fires timeRun twice and keeps 500 ms.
        while (secondTime >= 1000)
        {
            secondTime -= 1000;
            ModelManager.instance.timeRun();
            list = new List<ViewBase>(viewList);
            foreach (ViewBase v in list)
            {
                if (viewList.Contains(v))
                {
                    v.timeRun();
                }
            }
        }
    }
}
