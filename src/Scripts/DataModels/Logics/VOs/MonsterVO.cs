/*
 * Builds a monster record from JSON through the inherited update, caching the runtime Type in a
 * static field on the first call; size and point are lowercase property names.
 */
using System;
using LitJson;

public class MonsterVO : VO
{
	public static Type type; //反射对想 优化效率

    //数据字段
    public int CId{ get;set;}

	public int size{ get;set;}
	public int point{ get;set;}
	public string Skin{ get;set;}
    public int BHP{ get;set;}
    public int BArmor{ get;set;}
    public int BMR{ get;set;}
    
	public MonsterVO ()
	{
		
	}
    public static MonsterVO createVO(JsonData value)
    {
        MonsterVO vo = new MonsterVO();
		if (type == null) {
			type = vo.GetType ();
		}
		update (vo, value, type);
        return vo;
    }
}
