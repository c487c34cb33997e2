/// <summary>
/// 战斗中一项属性的变化
/// </summary>
public class PropertyValue
{
	public int type;//1血量 2物防 3魔防

	public int value;//变化值，负数为减少

	public int hptype;//0治疗 1物理 2魔法 3物理暴击 4魔法暴击

	public PropertyValue(int type, int value, int hptype = 0)
	{
		this.type = type;
		this.value = value;
		this.hptype = hptype;
	}
}
