/*
 * Singleton store for the configuration tables delivered by request 100000001. Its constructor
 * registers it with ServerData as that request's decoder and then loads any local copy. format
 * turns each table's rows into instances of the class named by the table's Api field, filled
 * through VO.setValues and indexed by row ID. decode does the same for server data and then saves
 * that data to the local file. Lookups go by table key, table Id, row class or whole list, and
 * give null or an empty list when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// 配置表：由100000001下载，本地保存一份
/// </summary>
public class Config : IDataDecoding
{
    private static Config _instance;
    public static Config instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Config();
            }
            return _instance;
        }
    }
    //本地配置文件名
    private const string fileName = "config.json";
    //表ID(32位) -> 表
    private Dictionary<string, ApiTable> tableList = new Dictionary<string, ApiTable>();
    //按下载顺序的表
    private List<ApiTable> tables = new List<ApiTable>();

    private class ApiTable
    {
        public string Key;
        public int Id;
        public string Api;
        public List<APIBase> list = new List<APIBase>();
        public Dictionary<int, APIBase> nodes = new Dictionary<int, APIBase>();
    }

    public Config()
    {
        //配置下载后由本类解析
        ServerData.instance.addDataDecoding("100000001", this);
        load();
    }

    private string filePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }
    }

    //重新读取本地配置，没有时向服务器请求
    public void Reset()
    {
        // When a local file exists, no request is sent and that file is simply parsed again.
        if (!load())
        {
            HttpManage.instance.execute("100000001", null, null);
        }
    }

    //读取本地配置
    private bool load()
    {
        if (!File.Exists(filePath))
            return false;
        format(JsonMapper.ToObject(File.ReadAllText(filePath)));
        return true;
    }

    //100000001返回：解析并保存到本地
    public void decode(JsonData data)
    {
        format(data);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(filePath, data.ToJson());
    }

    //生成各表的行对象
    private void format(JsonData data)
    {
        // Both indexes are cleared first, so a reload replaces every table rather than merging
        // with the old ones.
        tableList.Clear();
        tables.Clear();
        JsonData list = data["Tables"];
        for (int i = 0; i < list.Count; i++)
        {
            JsonData t = list[i];
            ApiTable table = new ApiTable();
            table.Key = t["Key"].ToString();
            table.Id = int.Parse(t["Id"].ToString());
            table.Api = t["Api"].ToString();
            // Api must be a type name this assembly can resolve, including its namespace if the
            // class has one; Activator then needs a parameterless constructor.
            Type type = typeof(Config).Assembly.GetType(table.Api);
            JsonData rows = t["Rows"];
            for (int j = 0; j < rows.Count; j++)
            {
                APIBase node = Activator.CreateInstance(type) as APIBase;
                VO.setValues(node, rows[j], type);
                // Each row object also keeps its raw JSON row in Key, next to the typed
                // properties.
                node.Key = rows[j];
                table.list.Add(node);
                if (Unit.hasKey(rows[j], "ID"))
                {
                    // Rows without an ID can only be reached through getApiList, and for a
                    // repeated ID the last row wins.
                    table.nodes[int.Parse(rows[j]["ID"].ToString())] = node;
                }
            }
            // A repeated table Key overwrites the earlier entry in tableList, but both tables stay
            // in the tables list, so empty-key and table-Id lookups can still reach the first one.
            tableList[table.Key] = table;
            tables.Add(table);
        }
    }

    /// <summary>
    /// 按表ID和行ID取配置，表ID为空时查所有表，没有时返回null
    /// </summary>
    public APIBase getApiNode(string key, int id)
    {
        APIBase node;
        // Only an exact empty string searches all tables in download order, and the first table
        // holding the row wins.
        if (key == string.Empty)
        {
            foreach (ApiTable t in tables)
            {
                if (t.nodes.TryGetValue(id, out node))
                    return node;
            }
            return null;
        }
        ApiTable table;
        if (tableList.TryGetValue(key, out table) && table.nodes.TryGetValue(id, out node))
            return node;
        return null;
    }
    //按表序号取配置
    public APIBase getApiNode(int tableId, int id)
    {
        APIBase node;
        foreach (ApiTable t in tables)
        {
            // The first table with a matching Id decides the result: if it lacks the row, later
            // tables with the same Id are not searched.
            if (t.Id == tableId)
                return t.nodes.TryGetValue(id, out node) ? node : null;
        }
        return null;
    }
    //按配置类取配置
    public T getApiNode<T>(int id) where T : APIBase
    {
        APIBase node;
        foreach (ApiTable t in tables)
        {
            // Compares Api with the class's short Name, so an Api stored with a namespace never
            // matches here.
            if (t.Api == typeof(T).Name)
                return t.nodes.TryGetValue(id, out node) ? node as T : null;
        }
        return null;
    }
    //整张表，按表中顺序
    public List<APIBase> getApiList(string key)
    {
        ApiTable table;
        if (tableList.TryGetValue(key, out table))
            return table.list;
        // Unknown keys get a fresh empty list, while known keys get the live table list, so a
        // caller's changes to it alter the table.
        return new List<APIBase>();
    }
}
