//仓库分类
public class WarehouseType
{
    public const int SWORD = 1;//武器
    public const int ARMOR = 2;//防具
    public const int SHOES = 3;//鞋子
    public const int ORBS = 4;//材料
}
