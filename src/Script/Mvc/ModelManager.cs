/*
 * Holds one lazily created instance per model type and forwards each advanceTime and timeRun call
 * to every model it holds.
 */
using System.Collections.Generic;

public class ModelManager : ICycle
{
    private static ModelManager _instance;
    private Dictionary<string, modelBase> modelList = new Dictionary<string, modelBase>();

    public ModelManager() { }

    public static ModelManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new ModelManager();
            return _instance;
        }
    }

    /// <summary>
    /// Models are keyed by the type's short Name without namespace. The first request creates the
    /// model and sets its modelName to that key; later requests return the same object.
    /// </summary>
    public T getModel<T>() where T : modelBase, new()
    {
        string name = typeof(T).Name;
        if (modelList.ContainsKey(name))
        {
            return modelList[name] as T;
        }
        else
        {
            modelBase value = new T();
            value.modelName = name;
            modelList.Add(name, value);
            return value as T;
        }
    }

    public void advanceTime(int time)
    {
        foreach (var item in modelList)
        {
            item.Value.advanceTime(time);
        }
    }
    public void timeRun()
    {
        foreach (var item in modelList)
        {
            item.Value.timeRun();
        }
    }
}
