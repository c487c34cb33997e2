/// <summary>
/// 视图层级
/// </summary>
public class PanelLayer
{
    public PanelLayer()
    {

    }
    /// <summary>
    /// Each value is a layer ID passed to ViewManager.getLayer. Layers are ordered as siblings by
    /// ascending ID, so a higher value such as Tip (600) is placed after POPUP_4 (500) and drawn
    /// over it.
    /// </summary>
    public static int SceneBack = 10;
    public static int Scene = 100;
    public static int Scene1 = 110;
    public static int Scene2 = 120;
    public static int Scene3 = 130;
    public static int Scene4 = 140;
    public static int Scene5 = 150;
    public static int Menu1 = 160;
    public static int Menu2 = 170;
    public static int POPUP_1 = 200;
    public static int POPUP_2 = 300;
    public static int POPUP_3 = 400;
    public static int POPUP_4 = 500;
    public static int Battle = 550;
    public static int Tip = 600;
    public static int Effect = 700;
    public static int Alert = 750;
    public static int wait = 800;
    public static int Mesg = 850;
    public static int NewPlayer = 900;
    public static int QuitGame = 950;
}
