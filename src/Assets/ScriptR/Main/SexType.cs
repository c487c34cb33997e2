//性别
public class SexType
{
    public const int male = 1;//男
    public const int female = 2;//女
}
