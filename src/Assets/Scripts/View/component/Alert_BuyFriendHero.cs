/*
 * Shows the result of buying a hero from a friend. It draws the hero, its profession name from
 * config, the friend's name and the price, and shows the currency icon that matches priceType.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert_BuyFriendHero : AlertBase
{
    public Text Text_HeroName { get; set; }
    public Text Text_FriendName { get; set; }
    public Text Text_Price { get; set; }

    public Image Image_JinBi { get; set; }
    public Image Image_XueZuan { get; set; }

    public Canvas Canvas_hero { get; set; }

    HeroGroup hero;


    protected override void initialize()
    {
        _LayerID = PanelLayer.Alert;
        uiPath = "Public/Alerts/Alert_BuyFriendHero";
    }



    public void setData(HeroVO vo, string friendName, int price, int priceType)
    {
        // The HeroGroup is added once, on the first setData. Later opens reuse it rather than
        // stacking more components.
        if(hero == null)
        {
            hero = Canvas_hero.gameObject.AddComponent< HeroGroup>();
        }

        // The hero's profession config entry is looked up by vo.CId; its Name fills the headline.
        HeroProfessionAPI api = Config.instance.getApiNode("1a303c53321fa6c0c2481f125f9e3ea5", vo.CId) as HeroProfessionAPI;

        hero.setData(vo,true);

        Text_HeroName.text = "<color=#238EBB>"+api.Name +"</color><color=#5A3C18>加入了你</color>";
        Text_FriendName.text = "<color=#5A3C18>你向</color><color=#238EBB>"+ friendName + "</color><color=#5A3C18>支付了</color>";
        Text_Price.text = price.ToString();

        // priceType 2 shows Image_JinBi and 1 shows Image_XueZuan. Any other value hides both
        // icons.
        Image_JinBi.gameObject.SetActive(priceType == 2);
        Image_XueZuan.gameObject.SetActive(priceType == 1);
    }
}
