/*
 * Decoders for the market: selling or cancelling updates a hero or equipment, the listing fills
 * two lists by PType, and a purchase removes the item and may show a friend sale alert.
 */
using LitJson;

//出售：ptype 0英雄 1装备，更新其状态
public class _5001 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // Only ptype "1" means equipment; "0", other values or a missing parameter update a hero.
        if (param("ptype") == "1")
        {
            updateEquip(data);
        }
        else
        {
            updateHero(data);
        }
    }
}

//取消出售
public class _5002 : _5001
{
}

//市场：PType 0英雄 1装备，分页追加，打开时由界面清空
public class _5003 : DataDecoding
{
    public override void decode(JsonData data)
    {
        // The response is a top-level array, and each element is sorted by its own PType: 0 goes
        // to heroes, anything else to equipment.
        for (int i = 0; i < data.Count; i++)
        {
            TrainHeroVO vo = TrainHeroVO.createVO(data[i]);
            if (vo.PType == 0)
            {
                model.marketHeroList.Add(vo);
            }
            else
            {
                model.marketEquipList.Add(vo);
            }
        }
    }
}

//购买：移出市场列表和好友出售的英雄，从好友那买的显示付给好友的价钱
public class _5004 : DataDecoding
{
    public override void decode(JsonData data)
    {
        base.decode(data);
        int id = getInt(data, "Id");
        // The purchased Id is removed from both lists, since the item may be in either.
        model.marketHeroList.RemoveAll(i => i.Id == id);
        model.marketEquipList.RemoveAll(i => i.Id == id);
        // The friend's hero is found before RemoveAll so the alert can still read its price.
        HeroVO friendHero = model.FriendHerolist.Find(i => i.MarketId == id);
        model.FriendHerolist.RemoveAll(i => i.MarketId == id);
        // The alert needs a current FriendVO for the seller name; otherwise the hero is removed
        // without one.
        if (friendHero != null && model.FriendVO != null)
        {
            Alert.BuyFriendHero(friendHero, model.FriendVO.UserName, friendHero.PriceValue, friendHero.PriceType);
        }
    }
}
