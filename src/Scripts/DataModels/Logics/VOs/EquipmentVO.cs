/*
 * Holds one equipment record: createVO passes the new object, the JSON and a cached runtime Type
 * to the inherited update, and the api property fetches the matching config row by CId on demand.
 */
using System;
using LitJson;

public class EquipmentVO : VO
{
	/// <summary>
	/// Shared by all instances and set on the first createVO call, so GetType runs only once.
	/// </summary>
	public static Type type; //反射对想 优化效率
	private EquipmentAPI _api;

    //数据字段
    public int Id{ get;set;}
    public int CId{ get;set;}
	public int WarehouseType{ get;set;}
	public string Name{ get;set;}
    public int FmType1{ get;set;}
    public int FmValue1{ get;set;}
    public int FmType2{ get;set;}
    public int FmValue2{ get;set;}
    public int FmType3{ get;set;}
    public int FmValue3{ get;set;}
    public int FmType4{ get;set;}
    public int FmValue4{ get;set;}
    public int FmType5{ get;set;}
    public int FmValue5{ get;set;}
    public int FmLV1{ get;set;}
    public int FmLV2{ get;set;}
    public int FmLV3{ get;set;}
    public int FmLV4{ get;set;}
    public int FmLV5{ get;set;}
    public int Durable{ get;set;}
    public int RepairDebris{ get;set;}
    public int Status{ get;set;}
    public int Color{ get;set;}
    public int HeroId{ get;set;}
    public string HeroName{ get;set;}
    public int MouldId{ get;set;}

	public EquipmentVO ()
	{
		
	}
    public static EquipmentVO createVO(JsonData value)
    {
		EquipmentVO vo = new EquipmentVO ();
		if (type == null) {
			type = vo.GetType ();
		}
		update (vo, value, type);
		return vo;
    }

    public EquipmentAPI api
    {
        get
        {
            // The lookup runs on first access and the result is cached; if the as-cast yields
            // null, _api stays null and the next access looks up again.
            if (_api == null)
            {
				_api = Config.instance.getApiNode ("16b2f9ea1e2c54c9a37e70a6d128b54d", CId) as EquipmentAPI;
            }
            return _api;
        }
    }
}
