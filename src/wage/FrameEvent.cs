//框架事件
public class FrameEvent
{
    //事件名
    public string name;
    //事件数据
    public object data;

    /// <summary>
    /// data is optional, so a bare name makes an event without a payload.
    /// </summary>
    public FrameEvent(string name, object data = null)
    {
        this.name = name;
        this.data = data;
    }
}
