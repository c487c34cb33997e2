/*
 * Configures a background view on the scene-back layer, loaded from its UI resource path.
 */
using wage;
using UnityEngine;

public class View_HomeBack : ViewBase
{
    protected override void initialize()
    {
        _LayerID = PanelLayer.SceneBack;
        _keepOut = false;
        uiPath = "UIRes/Menu/View_HomeBack";
    }
}
