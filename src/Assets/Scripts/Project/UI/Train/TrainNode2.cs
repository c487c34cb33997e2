using UnityEngine;
using wage;

public class TrainNode2 : TrainNode
{
    public override void resetdate(bool force = false)
    {
        TrainHeroVO th = null;
        if (dataIndex < model.trainherolist.Count)
        {
            th = model.trainherolist[dataIndex];
        }
        else
        {
            th = null;
        }
        if (th == null)
        {
            setData(null,0,0,0);
            return;
        }
        if (th.hero != this.vo)
        {
            setData(th.hero, th.Id,th.Type, th.Price);
        }
    }
}
