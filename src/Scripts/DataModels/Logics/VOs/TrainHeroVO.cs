/*
 * Wraps a hero or an equipment entry together with Id, Type and Price; one overload parses JSON,
 * the other wraps an existing HeroVO.
 */
using System;
using LitJson;

public class TrainHeroVO : VO
{
	public static Type type; //反射对想 优化效率

    //数据字段
    public int Id{ get;set;}
    public int Type{ get;set;}
    public int Price{ get;set;}
	public HeroVO hero{get;set;}
	public EquipmentVO equip{get;set;}
	public int PType{ get;set;}
    
	public TrainHeroVO ()
	{
		
	}
    public static TrainHeroVO createVO(JsonData value)
    {
        TrainHeroVO vo = new TrainHeroVO();
		if (type == null) {
			type = vo.GetType ();
		}
		update (vo, value, type);
		if (Unit.hasKey(value,"Data")) {
			// PType 0 parses Data as a hero; any other value parses it as equipment.
			if (vo.PType == 0)
				vo.hero = HeroVO.createVO (value ["Data"],null);
			else
				vo.equip = EquipmentVO.createVO (value ["Data"]);
		}
        return vo;
    }
	/// <summary>
	/// PType stays 0, which matches the hero branch of the JSON overload.
	/// </summary>
	public static TrainHeroVO createVO(HeroVO herovo,int id=0,int type=0,int price=0)
	{
		return new TrainHeroVO () {
			Id = id,
			Type =type,
			Price = price,
			hero = herovo
		};
	}
}
