/*
 * JSON shapes for the bundle config. The comparison reads each bundle's name and hash, and
 * getPatch matches asset names against reslist.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ResourcesInfo
{
    public string version = "1.0.0";
    public List<ABInfo> ablist;
}
[Serializable]
public class ABInfo
{
    public string name;
    public string hash;
    public string[] reslist;
}
