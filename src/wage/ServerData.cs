/*
 * Routes server replies by protocol key to the decoder registered for that key. The reply's
 * request parameters are kept in param while the decoder runs. Registering a key again replaces
 * its decoder, and replies with no decoder are dropped.
 */
using System.Collections.Generic;
using LitJson;

//服务器返回数据解析：协议号 -> 解析器
public class ServerData
{
    private static ServerData _instance;
    public static ServerData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ServerData();
            }
            return _instance;
        }
    }
    private Dictionary<string, IDataDecoding> decodingList = new Dictionary<string, IDataDecoding>();
    //正在解析的返回数据所属请求的参数
    public Dictionary<string, string> param;

    //注册协议的解析器
    public void addDataDecoding(string t, IDataDecoding decoding)
    {
        decodingList[t] = decoding;
    }
    //用注册的解析器解析返回数据，没有解析器时不处理
    public void decode(string t, JsonData data, Dictionary<string, string> param = null)
    {
        // param is set even when no decoder matches, so it always holds the latest reply's
        // parameters, or null if none were passed.
        this.param = param;
        IDataDecoding decoding;
        if (decodingList.TryGetValue(t, out decoding))
        {
            decoding.decode(data);
        }
    }
}

//协议数据解析器
public interface IDataDecoding
{
    //data为返回的data字段
    void decode(JsonData data);
}
