/*
 * Builds a record of Id, CId and Count through the inherited update, with the runtime Type cached
 * in a static field on the first call.
 */
using System;
using LitJson;

public class MaterialVO : VO
{
	public static Type type; //反射对想 优化效率

    //数据字段
    public int Id{ get;set;}
    public int CId{ get;set;}
    public int Count{ get;set;}
    

	public MaterialVO ()
	{
		
	}
    public static MaterialVO createVO(JsonData value)
    {
        MaterialVO vo = new MaterialVO();
		if (type == null) {
			type = vo.GetType ();
		}
		update (vo, value, type);
        
        return vo;
    }
}
