//服务器类型
public class ServerType
{
    public const int LocalServer = 1;//本地服
    public const int TestServer = 2;//测试服
    public const int ReleaseServer = 3;//正式服
}
