/*
 * Keeps one TCP client connection that exchanges SocketNode objects in BinaryFormatter form.
 * ConnectSocket must run before Send, since it creates both the formatter and the socket. It then
 * starts a background thread that reads objects off the same socket until reading fails. The
 * formatter's binder admits only SocketNode, and OnDestroy closes the socket.
 */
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
        // Any type name other than SocketNode makes Deserialize throw, which ends the receive
        // loop.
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
        //从连接中逐条读取，直到连接断开
        NetworkStream ns = new NetworkStream(client);
        try
        {
            while (true)
            {
                // Blocks until a whole object arrives; a read error, a closed socket or a rejected
                // type throws and leaves the loop, ending the thread.
                SocketNode data = bf.Deserialize(ns) as SocketNode ;
            }
        }
        catch (Exception)
        {
        }
    }

    void OnDestroy()
    {
        if (client != null) client.Close();
    }

    public void Send(string value)
    {
        // type is left at 0; only name carries the value.
        SocketNode s = new SocketNode();
        s.name = value;
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, s);
        ms.Flush();
		// GetBuffer can be longer than the written data, so only Length bytes are sent.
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
