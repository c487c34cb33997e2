/*
 * Row for other players' listed heroes; it reads trainherolist at dataIndex and passes the
 * listing's id, type and price to setData. Past the end of the list the row hides itself, and an
 * unchanged hero is not reset.
 */
using UnityEngine;
using wage;

public class TrainNode2 : TrainNode
{
    public override void resetdate(bool force = false)
    {
        TrainHeroVO trainHero = null;
        if (dataIndex < model.trainherolist.Count)
        {
            trainHero = model.trainherolist[dataIndex];
        }
        else
        {
            trainHero = null;
        }
        if (trainHero == null)
        {
            setData(null,0,0,0);
            return;
        }
        if (trainHero.hero != this.vo)
        {
            setData(trainHero.hero, trainHero.Id,trainHero.Type, trainHero.Price);
        }
    }
}
