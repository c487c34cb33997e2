/*
 * Builds a friend record by passing the JSON and a Type, cached in the static field on first use,
 * to the inherited update.
 */
using System;
using LitJson;

public class FriendVO : VO
{
	public static Type type; //反射对想 优化效率

    //数据字段
    public int Id{ get;set;}
	public string UserName{ get;set;}
    public int Point{ get;set;}
    public int IsOnline{ get;set;}
    public int Capacity{ get;set;}
    public string Skin{ get;set;}
    
	public FriendVO ()
	{
		
	}
    public static FriendVO createVO(JsonData value)
    {
        FriendVO vo = new FriendVO();
		if (type == null) {
			type = vo.GetType ();
		}
		update (vo, value, type);
        
        return vo;
    }
}
