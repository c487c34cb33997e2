/*
 * Shows a timed progress panel for an adventure event and then runs a callback. SetData reads the
 * event's config to get the duration and title, and picks what to display: the event's own Skin, a
 * config skin for three fixed CIds, or a static icon. advanceTime then grows the bar each tick.
 * When the full duration has passed it invokes the callback and closes the panel. _quickExit is
 * false, so the panel is meant to stay until the progress ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert_OpenDungeonNode : AlertBase
{
    public Image Image_icon { get; set; }
    public Canvas Canvas_hero { get; set; }
    public Image Image_bar { get; set; }
    public Text Text_title { get; set; }

    HeroGroup hero;

    AdvenEventVO _vo;
    System.Action _callBack;
    ///进度时间
    int outTime;
    /// <summary>
    /// Overwritten by the config ProgressTime in SetData.
    /// </summary>
    int totalTime = 2000;

    protected override void initialize()
    {
        _quickExit = false;
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_OpenDungeonNode";
    }

    public void SetData(VO vo, System.Action callBack = null)
    {
        if (hero == null)
        {
            hero = Canvas_hero.gameObject.AddComponent<HeroGroup>();
        }


        _callBack = callBack;
        // vo must be an AdvenEventVO; any other type leaves _vo null, and the next line then
        // fails.
        _vo = vo as AdvenEventVO;
        var api = Config.instance.getApiNode("cd5a6c3f0b924ce663e8d48e44eecf2c", _vo.CId) as AdvenEventAPI;
        outTime = 0;
        totalTime = api.ProgressTime;

        // The bar starts at zero width, 8 high, before any time passes.
        Image_bar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 8);
        Text_title.text = api.Progress;

        // A non-empty Skin on the event takes priority over the CId checks below.
        if (!string.IsNullOrEmpty(_vo.Skin))
        {
            Image_icon.gameObject.SetActive(false);
            Canvas_hero.gameObject.SetActive(true);

            hero.setSkinID(0);
            hero.setSkin(_vo.Skin);
        }
        else if (_vo.CId == 100001 || _vo.CId == 100005 || _vo.CId == 100006) {
            SkinAPI skin = Config.instance.getApiNode("38d278fdf2c2b4d66e3400fd2a28cf8b", api.Skin) as SkinAPI;

            Image_icon.gameObject.SetActive(false);
            Canvas_hero.gameObject.SetActive(true);

            hero.setSkinID(0);
            hero.setSkin(skin.Skin);
        }
        else
        {
            Image_icon.gameObject.SetActive(true);
            Canvas_hero.gameObject.SetActive(false);

            var sp = DungeonEventNode.getDoungeonEventIcon(_vo.CId);
            // The icon is sized to the sprite's texture, so it shows at native pixel size.
            Image_icon.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sp.texture.width, sp.texture.height);
            Image_icon.sprite = sp;
        }
    }

    public override void advanceTime(int time)
    {
        // The clamp stops outTime going past totalTime, so the bar never grows wider than full.
        outTime = System.Math.Min(outTime + time, totalTime);

        // The width is a fraction of 236; for example, with totalTime 2000 and outTime 500 the
        // width is 0.25 × 236 = 59.
        Vector2 vect = new Vector2((float)outTime / totalTime * 236f, 8);

        Image_bar.GetComponent<RectTransform>().sizeDelta = vect;

        if (outTime >= totalTime)
        {
            // The callback runs before closeView, and only once, because the panel closes as soon
            // as the total is reached.
            if (_callBack != null)
            {
                _callBack();
            }
            closeView();
        }
    }

}
