/*
 * Holds a user record of name, skin and integer counters such as Gold, Diam and Iron, filled from
 * JSON by the inherited update; the Type given to update is cached in the static field on the
 * first createVO call and reused afterwards, since every instance has the same runtime type.
 */
using System;
using LitJson;

public class UserVO : VO
{
	public static Type type; //反射对想 优化效率

    //数据字段
    public string UserName{ get;set;}
	public int Gold{ get;set;}
    public string Skin{ get;set;}
    public int Gender{ get;set;}
    public int getGold{ get;set;}
    public int Capacity{ get;set;}
    public int PerMinuteDrop{ get;set;}
    public int Srp{ get;set;}
    public int Shovel{ get;set;}
    public int Debris{ get;set;}
    public int Diam{ get;set;}
    public int Wallet{ get;set;}
    public int PayCount{ get;set;}
    public int Iron{ get;set;}
	public int AdvenId{ get;set;}
    public int NewValue { get; set; }

    

	public UserVO ()
	{
		
	}
    public static UserVO createVO(JsonData value)
    {
        UserVO vo = new UserVO();
		if (type == null) {
			type = vo.GetType ();
		}
		update (vo, value, type);
        return vo;
    }
}
