using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class SocketManager : MonoBehaviour
{

	Socket client;

    //服务器地址和端口
    public static string ip = "127.0.0.0";
    public static int port = 6000;

    BinaryFormatter bf;

    public SocketManager()
    {
    }


    public void ConnectSocket()
    {
        bf = new BinaryFormatter();
        bf.Binder = new SocketNodeBinder();
		//创建socket客户端
		client = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		//调用Connect方法进行连接
		client.Connect (new IPEndPoint(IPAddress.Parse(ip),port));
		//创建一个新的线程监听服务器发来的信息
		Thread threadReceive = new Thread (ReceiveMsg);
		threadReceive.Start ();
    }

    private void ReceiveMsg()
    {
        byte[] buffer = new byte[1024];
		client.Receive (buffer);
        MemoryStream ms = new MemoryStream();
        ms.Write(buffer, 0, buffer.Length);
        ms.Flush();
        ms.Position = 0;
        SocketNode data = bf.Deserialize(ms) as SocketNode ;
    }

    public void Send(string value)
    {
        SocketNode s = new SocketNode();
        s.name = value;
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, s);
        ms.Flush();
		client.Send (ms.GetBuffer(), (int)ms.Length, SocketFlags.None);
    }

    //只允许反序列化SocketNode
    private class SocketNodeBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(SocketNode).FullName) return typeof(SocketNode);
            throw new SerializationException("Type not allowed: " + typeName);
        }
    }

}


[Serializable]
public class SocketNode
{
    public int type; //1 初始数据， 2 同步时间
    public string name;
}
