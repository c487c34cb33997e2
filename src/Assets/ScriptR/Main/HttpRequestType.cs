//登录和创建角色的协议号
public class HttpRequestType
{
    public const int Login = 4;//登录
    public const int Create = 5;//创建角色
}
