using System.Collections.Generic;

//请求参数
public class LogicParam : Dictionary<string, string>
{
}
