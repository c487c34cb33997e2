/// <summary>
/// Static settings shared across scenes. Login fills the session fields uid, sid, Cookie and
/// swfkey, and Create and Main read them when posting to serviceUrl. InitURL picks endpoints by
/// servertype: LocalServer takes the passed URL for the service only and keeps resUrl, test and
/// release set both URLs to fixed hosts, and any other value leaves both unchanged.
/// Login.SelectServer calls InitURL, so with LocalServer and no toggle checked serviceUrl becomes
/// empty, which LoginClick reports. Main later replaces resUrl with the value the server returns.
/// </summary>
public class Common : UnityEngine.MonoBehaviour
{
    public static bool InputUID = false;
    public static int servertype = ServerType.TestServer;//2 测试服  3 外网
    public static UnityEngine.Camera cam;
    public static string QuDao = "jiuyou";
    public static string LocalVersion = "8.31.1";
    public static string Version = "v1.0";
    public static int areaid = 1001;
    /// <summary>
    /// 玩家ID
    /// </summary>
    public static string uid = null;
    /// <summary>
    /// 授权码
    /// </summary>
    public static string swfkey = string.Empty;
    /// <summary>
    /// 授权码
    /// </summary>
    public static string sid = null;
    public static string gid;
    public static int isnewrole = 0;
    public static string Cookie = string.Empty;
    /// <summary>
    /// 服务地址
    /// </summary>
    public static string serviceUrl = "http://192.168.2.200:61001/Service/main.ashx";
    /// <summary>
    /// 资源地址
    /// </summary>
    public static string resUrl = "http://192.168.2.200:61002/";
    public static int PtId = 0;
    public static string PayUrl = null;
    public static int ShenHe = 0;
    public static string operatetype = string.Empty;
    public static string resConfig = "RES1002.txt";

    /// <summary>
    /// 5秒没反应就提示网络上不稳定
    /// </summary>
    public static float maxWaitTime = 5000;
    public static UnityEngine.Transform engine;
    public static int W = 360, H = 640;   // ui的实际像素大小
    public static int MaxLayer = 20000;
    public static float GoldMax = 1.6f;
    public static void InitURL(string url = "")
    {
        if (servertype == ServerType.LocalServer)//必须服务器端在调试模式下
        {//本地服务头路径传过来了
            serviceUrl = url;
        }
        else if (servertype == ServerType.TestServer)//测试服
        {
            serviceUrl = "http://203.0.113.10:61001/Service/main.ashx";
            resUrl = "http://203.0.113.10:61002/";
        }
        else if (servertype == ServerType.ReleaseServer)//正式服 
        {
            serviceUrl = "http://203.0.113.20:61001/Service/main.ashx";
            resUrl = "http://203.0.113.20:61002/";
        }
    }
}
