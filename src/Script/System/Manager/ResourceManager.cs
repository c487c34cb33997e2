/*
 * Keeps downloaded asset bundles in step with a server list and serves assets from them, with
 * Resources as fallback. loadServerConfig fetches the server's JSON config and compares it with
 * the config built into Resources and the one saved under persistentDataPath. It downloads the
 * bundles that differ and saves the server config once every download succeeds. The comparison
 * fills patchlist, which getPatch later uses to route load and loadAsync to a bundle file. Loaded
 * assets are cached in assetlist under lowercase names until UnloadAsset removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResourceManager
{
    //服务器访问地址
    public static string serverurl = "http://203.0.113.10:60009/";
    // 本地存储路径
    public static string savepath = Application.persistentDataPath;
    //配置文件名
    public static string configfilename = "assetbundleconfig";
    //拓展名
    public static string extensionname = ".txt";

    //显示异常信息的回调函数
    public static Action<string> showErrorFun = null;

    //所有更新下来的资源列表
    static Dictionary<string, UnityEngine.Object> assetlist = new Dictionary<string, UnityEngine.Object>();
    //最终生成的assetbundle info 列表
    static List<ABInfo> patchlist = new List<ABInfo>();
    //需要更新的assetbundle info 列表
    static List<ABInfo> updatelist = new List<ABInfo>();

    /// <summary>
    /// While each file downloads, Finish gets (false, percent), restarting at 0 for every bundle.
    /// It gets (false, 100) if the config itself fails, and (complete, 100) at the end, where
    /// complete is false if any bundle failed.
    /// </summary>
    public static IEnumerator loadServerConfig(string url, Action<bool, int> Finish = null)
    {
        serverurl = url;
        WWW www = new WWW(serverurl + "/" + configfilename + extensionname);
        while (!www.isDone)
        {
            if (Finish != null) Finish(false, Convert.ToInt32(www.progress * 100));
            // Yields a frame per poll so the download doesn't block the frame loop.
            yield return 1;
        }
        if (www.error != null)
        {
            showlog("error:" + www.error);
            www.Dispose();
            if (Finish != null) Finish(false, 100);
            yield break;
        }
        if (www.isDone)
        {
            //获取服务器的config
            ResourcesInfo serverinfo = JsonUtility.FromJson<ResourcesInfo>(www.text);

            // 读取本地Resource中原始的 assetbundle配置文件 
            ResourcesInfo resinfo = JsonUtility.FromJson<ResourcesInfo>(Resources.Load<TextAsset>(configfilename).text);

            //本地保存的config
            string localconfigdata = readlocalconfigfilename();
            ResourcesInfo localinfo = null;
            // A missing or unreadable saved config gives null, which contrast treats as having no
            // saved state.
            if (localconfigdata != null)
            {
                localinfo = JsonUtility.FromJson<ResourcesInfo>(localconfigdata);
            }

            //配置文件对比
            contrast(serverinfo, resinfo, localinfo);

            //加载缺少配置中的assetbundle文件
            bool complete = true;
            foreach (var item in updatelist)
            {
                WWW wwwAsset = new WWW(serverurl + "/" + item.name + extensionname);
                while (!wwwAsset.isDone)
                {
                    if (Finish != null) Finish(false, Convert.ToInt32(wwwAsset.progress * 100));
                    yield return 1;
                }
                if (wwwAsset.error != null)
                {
                    showlog("error:" + wwwAsset.error);
                    complete = false;
                }
                else
                {
                    SaveAssets(savepath, item.name, wwwAsset.bytes);
                }
                wwwAsset.Dispose();
            }

            //全部下载完成后才保存新的config
            if (complete && updatelist.Count > 0)
            {
                // A failed download leaves the saved config unchanged, so the next run compares
                // against it again and retries every listed bundle.
                savenewconfigfilename(serverinfo, www.text);
            }
            www.Dispose();
            if (Finish != null) Finish(complete, 100);
        }
    }

    /// <summary>比较版本信息
    /// 
    /// </summary>
    /// <param name="serverinfo">服务器的assetbundleconfig</param>
    /// <param name="resinfo">本地resources中的assetbundleconfig</param>
    /// <param name="localinfo">本地保存的config</param>
    static void contrast(ResourcesInfo serverinfo, ResourcesInfo resinfo, ResourcesInfo localinfo)
    {
        //本地没有更新保存版本的情况
        if (localinfo == null)
        {
            // Without a saved config, the download list is everything that differs from the
            // built-in config, and both fields refer to one list.
            patchlist = patchABInfo(serverinfo, resinfo);
            updatelist = patchlist;
        }
        else
        {
            // patchlist is measured against the built-in config, so getPatch finds every bundle
            // that differs from it. updatelist is measured against the saved config, so bundles
            // already downloaded are skipped.
            patchlist = patchABInfo(serverinfo, resinfo);
            updatelist = patchABInfo(serverinfo, localinfo);
        }
    }

    ///  <summary>
    /// 补充
    /// </summary>
    /// <param name="r1">服务器的assetbundleconfig</param>
    /// <param name="r2">本地目录下的assetbundleconfig</param>
    /// <returns></returns>
    static List<ABInfo> patchABInfo(ResourcesInfo r1, ResourcesInfo r2)
    {
        // Collects the r1 entries whose name is missing from r2 or whose hash differs; entries
        // only in r2 are ignored. Server a:1, b:2, c:3 against local a:1, b:9 gives b and c.
        List<ABInfo> patchlist = new List<ABInfo>();

        for (int i = 0; i < r1.ablist.Count; i++)
        {
            bool bcontainer = false;
            for (int j = 0; j < r2.ablist.Count; j++)
            {
                if (r1.ablist[i].name == r2.ablist[j].name)
                {
                    bcontainer = true;
                    if (r1.ablist[i].hash != r2.ablist[j].hash)
                    {
                        //补充
                        patchlist.Add(r1.ablist[i]);
                    }
                    // Names are treated as unique, so matching stops at the first hit.
                    break;
                }
            }
            if (!bcontainer)
            {
                //补充
                patchlist.Add(r1.ablist[i]);
            }

        }

        return patchlist;
    }


    //读取本地config信息
    static string readlocalconfigfilename()
    {
        StreamReader streamReader = null;
        try
        {
            // Any failure to open, such as no saved file yet, returns null instead of throwing.
            streamReader = File.OpenText(Path.Combine(Application.persistentDataPath, configfilename));
        }
        catch (Exception)
        {
            return null;
        }
        string str = streamReader.ReadToEnd();
        streamReader.Close();
        streamReader.Dispose();

        return str;
    }

    //保存config信息
    static void savenewconfigfilename(ResourcesInfo r, string savetext)
    {
        FileInfo t = new FileInfo(Path.Combine(Application.persistentDataPath, configfilename));
        // CreateText replaces any existing file; the raw server text is stored so it parses the
        // same way on the next run.
        StreamWriter sw = t.CreateText();
        sw.Write(savetext);
        sw.Close();
        sw.Dispose();
    }

    //通过WWW工具加载线上和本地的assetbundle
    public static IEnumerator LoadAssetBundleNode(string url, string name, Action<bool, int> Finish = null)
    {
        // Saves the downloaded bytes under name in savepath; Finish is called once, with true on
        // success and false on error, both with 100.
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            showlog("error:" + www.error);
            www.Dispose();
            if (Finish != null) Finish(false, 100);
        }
        else
        {
            byte[] bytes = www.bytes;
            SaveAssets(savepath, name, bytes);
            www.Dispose();
            if (Finish != null) Finish(true, 100);
        }
    }

    //保存文件
    static void SaveAssets(string path, string name, byte[] bytes)
    {
        //流
        Stream myStream = null;
        //缓存文件，只写在缓存目录内
        FileInfo fi = new FileInfo(path + "/" + name);
        // The combined path must resolve inside path. A name such as "../x" resolves outside it,
        // so it is logged and nothing is written.
        if (!fi.FullName.StartsWith(Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
        {
            showlog("error:" + name);
            return;
        }
        //如果存在则删除文件
        if (fi.Exists)
        {
            fi.Delete();
        }
        //创建文件
        myStream = fi.Create();
        //写入二进制
        myStream.Write(bytes, 0, bytes.Length);
        //流缓存
        myStream.Flush();
        //关闭流
        myStream.Close();
        //销毁流
        myStream.Dispose();

    }

    public static UnityEngine.Object load(string name)
    {
        // Bundle asset names come back as lowercase paths, so names are lowercased to match the
        // cache keys.
        name = name.ToLower();
        if (assetlist.ContainsKey(name))
        {
            return assetlist[name];
        }

        UnityEngine.Object assetobj = null;
        string abpath = getPatch(name);
        if (abpath != null)
        {
            // Loading a bundle caches every asset in it; if the wanted name isn't among them, the
            // Resources fallback below is tried.
            if (loadAssetBundle(abpath) && assetlist.ContainsKey(name))
            {
                return assetlist[name];
            }
        }
        // Works only for names holding the Resources folder: the extension and the 17 characters
        // of "assets/resources/" are cut, e.g. "assets/resources/ui/icon.png" becomes "ui/icon".
        if (name.Contains("assets/resources/"))
        {
            string path = name.Substring(0, name.LastIndexOf('.'));
            path = path.Substring(17);
            assetobj = Resources.Load(path);
        }

        if (assetobj != null)
        {
            assetlist[name] = assetobj;
        }

        return assetobj;
    }

    public static UnityEngine.Object createInstance(string name)
    {
        UnityEngine.Object temp = load(name);
        if (temp != null)
        {
            // Returns a new clone; the cached asset itself stays in assetlist.
            return (GameObject.Instantiate(temp));
        }
        else
        {
            return (null);
        }
    }

    public static IEnumerator loadAsync(string name, Action<UnityEngine.Object> callback)
    {
        name = name.ToLower();
        UnityEngine.Object retobj = null;
        if (assetlist.ContainsKey(name))
        {
            retobj = assetlist[name];
        }
        else
        {
            string abpath = getPatch(name);
            if (abpath != null)
            {
                WWW www = new WWW("file://" + abpath);

                yield return www;
                    
                AssetBundle ab = www.assetBundle;
                if (ab != null)
                {
                    string[] assetnames = ab.GetAllAssetNames();
                    foreach (string assetname in assetnames)
                    {
                        assetlist[assetname] = ab.LoadAsset(assetname);
                    }
                }
                www.Dispose();
                if (assetlist.ContainsKey(name))
                {
                    retobj = assetlist[name];
                }
            }

            else {
                if (name.Contains("assets/resources/"))
                {
                    string path = name.Substring(0, name.LastIndexOf('.'));
                    path = path.Substring(17);
                    retobj = Resources.Load(path);
                }

                if (retobj != null)
                {
                    assetlist[name] = retobj;
                }
            }
        }
        yield return (null);
        callback(retobj);
    }


    /// <summary>
    /// Returns the saved file path of the first patchlist bundle whose reslist holds the exact
    /// name, or null for assets in no patched bundle.
    /// </summary>
    static string getPatch(string name)
    {
        foreach (var info in patchlist)
        {
            for (int i = 0; i < info.reslist.Length; ++i)
            {
                if (info.reslist[i] == name)
                {
                    return savepath + "/" + info.name;
                }
            }
        }
        return (null);
    }

    static bool loadAssetBundle(string path)
    {
        // If the file can't be loaded as a bundle, returns false and leaves assetlist unchanged.
        AssetBundle assetobj = AssetBundle.LoadFromFile(path);
        if (assetobj != null)
        {
            string[] assetnames = assetobj.GetAllAssetNames();
            foreach (string assetname in assetnames)
            {
                assetlist[assetname] = assetobj.LoadAsset(assetname);
            }
            return (true);
        }
        return (false);
    }

    public static void UnloadAsset(string name)
    {
        name = name.ToLower();
        if (assetlist.ContainsKey(name))
        {
            //预制体不能用UnloadAsset卸载，只去掉引用
            if (!(assetlist[name] is GameObject))
            {
                // Non-prefab assets are freed from memory; either way the cache entry is dropped,
                // so the next load reads the asset again.
                Resources.UnloadAsset(assetlist[name]);
            }
            assetlist.Remove(name);
        }
    }

    /// <summary>
    /// Routes s to showErrorFun when one is set, otherwise to the Unity console.
    /// </summary>
    public static void showlog(string s)
    {
        if (showErrorFun != null)
        {
            showErrorFun(s);
        }
        else
        {
            Debug.Log(s);
        }
    }
}
