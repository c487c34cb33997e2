/*
 * Base for reflection-filled data objects. setValues copies each key of a JSON object into the
 * public, writable, non-indexer instance property of the same name, converting each value through
 * toValue. Unknown keys and unconvertible values are skipped. update does the same for VO
 * instances. getIntV and getStrV read a property by name, falling back to 0 or an empty string.
 */
using System;
using System.Globalization;
using System.Reflection;
using LitJson;

//数据对象基类
public class VO
{
    /// <summary>
    /// 用JSON中存在的键更新同名属性，缺少的键保持原值
    /// </summary>
    public static void update(VO vo, JsonData value, Type type)
    {
        setValues(vo, value, type);
    }

    //按属性名读取整数，没有该属性时为0
    public int getIntV(string name)
    {
        PropertyInfo p = GetType().GetProperty(name);
        if (p == null || p.GetIndexParameters().Length > 0)
            return 0;
        object v = p.GetValue(this, null);
        // Convert.ToInt32 rounds to even, so 2.5 gives 2 and 3.5 gives 4, and a string property
        // must hold digits.
        return v == null ? 0 : Convert.ToInt32(v);
    }
    //按属性名读取字符串，没有该属性时为空
    public string getStrV(string name)
    {
        PropertyInfo p = GetType().GetProperty(name);
        if (p == null || p.GetIndexParameters().Length > 0)
            return string.Empty;
        object v = p.GetValue(this, null);
        return v == null ? string.Empty : v.ToString();
    }

    //把JSON对象的值写入对象的同名公共属性（VO和配置表共用）
    public static void setValues(object target, JsonData value, Type type)
    {
        // A non-object value such as an array or a number leaves the target unchanged.
        if (value == null || value.GetJsonType() != JsonType.Object)
            return;
        foreach (string key in value.Keys)
        {
            PropertyInfo p = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
            if (p == null || p.GetSetMethod() == null || p.GetIndexParameters().Length > 0)
                continue;
            object v;
            if (toValue(value[key], p.PropertyType, out v))
            {
                p.SetValue(target, v, null);
            }
        }
    }

    //转换为属性类型，不支持的类型不写入
    private static bool toValue(JsonData data, Type type, out object v)
    {
        v = null;
        if (type == typeof(JsonData))
        {
            v = data;
            return true;
        }
        // A JSON null writes null only into string properties; properties of other types keep
        // their current value.
        if (data == null)
        {
            //null只写入引用类型
            return type == typeof(string);
        }
        JsonType jt = data.GetJsonType();
        if (type == typeof(string))
        {
            // Nested objects and arrays are stored in string properties as their JSON text.
            v = jt == JsonType.Object || jt == JsonType.Array ? data.ToJson() : data.ToString();
            return true;
        }
        if (jt == JsonType.Object || jt == JsonType.Array)
            return false;
        //数字、数字字符串、布尔值
        string s = data.ToString().ToLower();
        double d;
        if (s == "true" || s == "false")
            d = s == "true" ? 1 : 0;
        else if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            return false;
        // The cast truncates toward zero, so "3.9" gives 3 and -3.9 gives -3. For bool properties,
        // any nonzero value such as "2" gives true, and types like long or enums are skipped.
        if (type == typeof(int))
            v = (int)d;
        else if (type == typeof(double))
            v = d;
        else if (type == typeof(float))
            v = (float)d;
        else if (type == typeof(bool))
            v = d != 0;
        else
            return false;
        return true;
    }
}
