/*
 * Builds a message record with four Data strings through the inherited update, caching the runtime
 * Type in the static field on the first call so that GetType is not repeated.
 */
using System;
using LitJson;

public class MsgCenterVO : VO
{
	public static Type type; //反射对想 优化效率

    //数据字段
    public int Id{ get;set;}
    public int Type{ get;set;}
    public string Data1{ get;set;}
    public string Data2{ get;set;}
    public string Data3{ get;set;}
    public string Data4{ get;set;}
    public int IsGet{ get;set;}
    public string Skin{ get;set;}
    

	public MsgCenterVO ()
	{
		
	}
    public static MsgCenterVO createVO(JsonData value)
    {
        MsgCenterVO vo = new MsgCenterVO();
		if (type == null) {
			type = vo.GetType ();
		}
		update (vo, value, type);
        return vo;
    }
}
