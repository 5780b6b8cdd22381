/*
 * Connection state is shared between the main thread and one reader thread per Connect, and every
 * change to s_client or s_writer happens under s_lock. Each Connect makes a new TcpClient the
 * current one. A reader thread whose client is no longer current drops its result, so a thread
 * left from an earlier Connect cannot set up or break a newer connection. Reader threads only
 * enqueue states and raw lines. Update drains the queue on the main thread, so message handlers
 * and connection events run there in arrival order.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;
using UnityEngine;

/// <summary>
/// The game server connection: TCP, one JSON object a line, {"type":"&lt;ClassName&gt;","data":{...}}.
/// A background thread connects and reads; each frame the main thread raises the connection
/// changes (InputNetworkConnectStatusEvent) and dispatches the messages read, in order: the class
/// named by "type" in the game assembly is filled from "data" and its DispatchMessage called.
/// </summary>
public static class NetClientManager
{
    static TcpClient s_client;
    static StreamWriter s_writer;
    static readonly object s_lock = new object();
    /// <summary>
    /// Holds boxed NetworkState values and raw string lines mixed in one queue; Update tells them
    /// apart by type.
    /// </summary>
    static ConcurrentQueue<object> s_received = new ConcurrentQueue<object>();
    /// <summary>
    /// Makes sure Update and Close are added to the application events only once, on the first
    /// Connect.
    /// </summary>
    static bool s_isInit = false;

    public static bool IsConnect
    {
        // The writer is set only after a successful connect of the current client and is cleared
        // by Close and Break, so this is false while still connecting.
        get { return s_writer != null; }
    }

    public static void Connect(string ip, int port)
    {
        if (!s_isInit)
        {
            s_isInit = true;
            ApplicationManager.s_OnApplicationUpdate += Update;
            ApplicationManager.s_OnApplicationQuit += Close;
        }
        // Closing first ends the previous socket, so its reader thread stops; its later Break sees
        // a different client and enqueues nothing.
        Close();
        TcpClient client = new TcpClient();
        lock (s_lock)
        {
            s_client = client;
        }
        // The thread gets its own client so it can compare it against s_client to learn whether it
        // is still current.
        Thread thread = new Thread(() => Run(client, ip, port));
        thread.IsBackground = true;
        thread.Start();
    }

    public static void SendMessage<T>(T msg)
    {
        JsonData data = new JsonData();
        data["type"] = msg.GetType().Name;
        data["data"] = JsonUtils.ToJsonData(msg);
        lock (s_lock)
        {
            if (s_writer == null)
            {
                Debug.LogWarning("NetClientManager: not connected, " + msg.GetType().Name + " not sent");
                return;
            }
            try
            {
                // AutoFlush is on, so each line goes out at once; a failed write ends the
                // connection and queues ConnectBreak.
                s_writer.WriteLine(data.ToJson());
            }
            catch (Exception e)
            {
                Debug.LogWarning("NetClientManager: send failed " + e.Message);
                Break(s_client);
            }
        }
    }

    public static void Close()
    {
        lock (s_lock)
        {
            if (s_client != null)
            {
                s_client.Close();
            }
            s_client = null;
            s_writer = null;
        }
    }

    static void Run(TcpClient client, string ip, int port)
    {
        StreamReader reader;
        try
        {
            client.Connect(ip, port);
            reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
            lock (s_lock)
            {
                // Connect or Close ran while this one was connecting: the stale client is closed
                // with no state queued.
                if (client != s_client)
                {
                    client.Close();
                    return;
                }
                s_writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                s_writer.AutoFlush = true;
                s_received.Enqueue(NetworkState.Connected);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("NetClientManager: connect to " + ip + ":" + port + " failed " + e.Message);
            lock (s_lock)
            {
                // Only a failure of the current client is reported; a client already replaced or
                // closed fails silently.
                if (client == s_client)
                {
                    s_client = null;
                    s_received.Enqueue(NetworkState.FaildToConnect);
                }
            }
            return;
        }
        try
        {
            string line;
            // ReadLine returns null when the server closes the stream and throws when the socket
            // is closed here; both cases fall through to Break.
            while ((line = reader.ReadLine()) != null)
            {
                s_received.Enqueue(line);
            }
        }
        catch (Exception)
        {
        }
        lock (s_lock)
        {
            // After Close has cleared s_client, Break finds no match, so a deliberate Close raises
            // no ConnectBreak.
            Break(client);
        }
    }

    /// <summary>
    /// Ends the given connection if it is still the current one (called under s_lock).
    /// </summary>
    static void Break(TcpClient client)
    {
        if (client == s_client && client != null)
        {
            client.Close();
            s_client = null;
            s_writer = null;
            s_received.Enqueue(NetworkState.ConnectBreak);
        }
    }

    static void Update()
    {
        object item;
        while (s_received.TryDequeue(out item))
        {
            if (item is NetworkState)
            {
                InputManager.Dispatch(new InputNetworkConnectStatusEvent((NetworkState)item));
            }
            else
            {
                Dispatch((string)item);
            }
        }
    }

    static void Dispatch(string line)
    {
        JsonData data = JsonMapper.ToObject(line);
        string typeName = (string)data["type"];
        // The type is looked up only in the assembly that holds NetClientManager.
        Type type = typeof(NetClientManager).Assembly.GetType(typeName);
        if (type == null)
        {
            Debug.LogError("NetClientManager: no message class " + typeName);
            return;
        }
        object msg = JsonUtils.FromJsonData(data["data"], type);
        ((MessageClassInterface)msg).DispatchMessage();
        // The error event is raised after DispatchMessage, so the message's own handling runs
        // first.
        CodeMessageBase codeMessage = msg as CodeMessageBase;
        if (codeMessage != null && codeMessage.code != 0)
        {
            GlobalEvent.DispatchEvent("ErrorCodeMessage", codeMessage);
        }
    }
}
