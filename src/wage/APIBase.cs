using LitJson;

//配置表行基类
public class APIBase
{
    //配置表中的原始行
    public JsonData Key;
}
