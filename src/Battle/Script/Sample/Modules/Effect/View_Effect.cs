/*
 * Sets the effect panel's layer, its non-blocking setting and its prefab path when the view
 * initializes.
 */
using wage;

/// <summary>
/// 特效层：飞行的金币和物品图标放在这里
/// </summary>
public class View_Effect : ViewBase
{
    protected override void initialize()
    {
        _LayerID = PanelLayer.Effect;
        _keepOut = false;
        uiPath = "UIRes/Effect/View_Effect";
    }
}
