/*
 * Builds a forge scroll record through the inherited update, then, when the key exists, assigns
 * the NeedMaterial node as raw, unparsed JsonData.
 */
using System;
using LitJson;

public class ForgescrollVO : VO
{
	public static Type type; //反射对想 优化效率

    //数据字段
    public int ID{ get;set;}
    public int CanForge{ get;set;}
	public JsonData NeedMaterial{ get;set;}
    

	public ForgescrollVO ()
	{
		
	}
    public static ForgescrollVO createVO(JsonData value)
    {
        ForgescrollVO vo = new ForgescrollVO();
		if (type == null) {
			type = vo.GetType ();
		}
		update (vo, value, type);
        if (Unit.hasKey(value, "NeedMaterial"))
        {
            vo.NeedMaterial = value["NeedMaterial"];
        }
        return vo;
    }
}
