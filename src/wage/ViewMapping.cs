/*
 * Fills a target's public GameObject or Component properties from children of a GameObject. For
 * each property with both accessors, it finds a node by the UIBinder path, or else by a
 * depth-first name search and then a direct Find. It then assigns the node's GameObject, its
 * transform, or its component of the property's type. Properties declared on UnityEngine types,
 * and those with no matching node, are left alone.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 界面映射：把对象的公共UI属性绑定到同名子物体（或UIBinder指定路径）上的组件
/// </summary>
public class ViewMapping
{
    public static void mapping(object target, GameObject go)
    {
        Type type = target.GetType();
        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            Type pt = p.PropertyType;
            if (p.GetSetMethod() == null || p.GetGetMethod() == null || p.GetIndexParameters().Length > 0)
                continue;
            if (pt != typeof(GameObject) && !typeof(Component).IsAssignableFrom(pt))
                continue;
            //引擎自带的属性不映射
            if (p.DeclaringType.Namespace != null && p.DeclaringType.Namespace.StartsWith("UnityEngine"))
                continue;

            Transform node;
            UIBinderAttribute binder = Attribute.GetCustomAttribute(p, typeof(UIBinderAttribute)) as UIBinderAttribute;
            if (binder != null && !string.IsNullOrEmpty(binder.path))
            {
                node = go.transform.Find(binder.path);
            }
            else
            {
                // The search returns the first match in child order, so when names repeat, a
                // deeper node under an earlier child beats a later direct child.
                node = findChild(go.transform, p.Name);
                if (node == null)
                    node = go.transform.Find(p.Name);
            }
            if (node == null)
                continue;

            if (pt == typeof(GameObject))
                p.SetValue(target, node.gameObject, null);
            else if (pt == typeof(Transform))
                p.SetValue(target, node, null);
            else
                p.SetValue(target, node.GetComponent(pt), null);
        }
    }

    //深度优先查找同名子物体
    private static Transform findChild(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
                return child;
            Transform t = findChild(child, name);
            if (t != null)
                return t;
        }
        return null;
    }
}

//按名字自动查找UI组件
[AttributeUsage(AttributeTargets.Property)]
public class AutoFindAttribute : Attribute
{
}

//按路径绑定UI组件，路径为空时按属性名查找
[AttributeUsage(AttributeTargets.Property)]
public class UIBinderAttribute : Attribute
{
    public string path;

    public UIBinderAttribute(string path = null)
    {
        this.path = path;
    }
}
