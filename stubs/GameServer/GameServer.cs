// Stand-in for the game's server: players, saves and friends in memory; TCP messages and HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using LitJson;

/// <summary>
/// TCP: one JSON object a line, {"type":"&lt;ClassName&gt;","data":{...}}, the message classes of the game
/// assembly, read and written with the game's JsonUtils. A message goes to the handler registered for its
/// type with On&lt;T&gt;. Each area registers its handlers in its own file &lt;Area&gt;Handlers.cs, in a method of
/// this partial class whose name ends in "Handlers" (the constructor calls every such method).
/// Handlers run one at a time (under the server's lock), so they use the state without further locking.
/// HTTP: /GetChooseServer, /IPGeolocation, /GetNotificationInfo, /HotUpdate/Version.json and / (empty), every reply with a Date header.
/// </summary>
public partial class GameServer
{
    public int TcpPort = 8183;
    public int HttpPort = 8182;

    /// <summary>The players by account name.</summary>
    public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
    /// <summary>The notices /GetNotificationInfo gives before login.</summary>
    public readonly List<NotificationInfo> Notices = new List<NotificationInfo>();
    /// <summary>/GetChooseServer offers this server's own address once under each name.</summary>
    public readonly List<string> ServerNames = new List<string>() { "Local server" };
    /// <summary>The application version its hot-update path serves (a newer one asks for a new package).</summary>
    public string AppVersion = "1.0.0";
    public string UpdateAppPath = "";
    /// <summary>The last request /GetChooseServer was asked with.</summary>
    public RequestClientChooseServerInfo ChooseServerRequest;

    readonly object m_lock = new object();
    readonly Dictionary<Type, Action<Connection, object>> m_handlers = new Dictionary<Type, Action<Connection, object>>();
    TcpListener m_tcp;
    HttpListener m_http;

    public GameServer()
    {
        foreach (MethodInfo method in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (method.Name.EndsWith("Handlers") && method.GetParameters().Length == 0)
            {
                method.Invoke(this, null);
            }
        }
    }

    /// <summary>
    /// Calls handler for each message of type T a client sends.
    /// </summary>
    protected void On<T>(Action<Connection, T> handler)
    {
        m_handlers[typeof(T)] = (connection, msg) => handler(connection, (T)msg);
    }

    public Account FindUser(string userID)
    {
        foreach (Account account in Accounts.Values)
        {
            if (account.userData.ID == userID)
            {
                return account;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts listening; a port of 0 takes a free one (TcpPort and HttpPort then name it).
    /// </summary>
    public void Start()
    {
        m_tcp = new TcpListener(IPAddress.Loopback, TcpPort);
        m_tcp.Start();
        TcpPort = ((IPEndPoint)m_tcp.LocalEndpoint).Port;
        if (HttpPort == 0)
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            HttpPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
        }
        m_http = new HttpListener();
        m_http.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
        m_http.Start();
        new Thread(AcceptTcp) { IsBackground = true }.Start();
        new Thread(AcceptHttp) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        m_tcp.Stop();
        m_http.Close();
        lock (m_lock)
        {
            foreach (Account account in Accounts.Values)
            {
                if (account.connection != null)
                {
                    account.connection.Close();
                }
            }
        }
    }

    /// <summary>
    /// Runs action under the server's lock, as the handlers run (for a test that changes the state).
    /// </summary>
    public void Do(Action action)
    {
        lock (m_lock)
        {
            action();
        }
    }

    void AcceptTcp()
    {
        try
        {
            while (true)
            {
                Connection connection = new Connection(m_tcp.AcceptTcpClient());
                new Thread(() => Serve(connection)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }

    void Serve(Connection connection)
    {
        try
        {
            string line;
            while ((line = connection.reader.ReadLine()) != null)
            {
                JsonData data = JsonMapper.ToObject(line);
                Type type = typeof(NotificationInfo).Assembly.GetType((string)data["type"]);
                Action<Connection, object> handler;
                if (type == null || !m_handlers.TryGetValue(type, out handler))
                {
                    Console.WriteLine("GameServer: no handler for " + (string)data["type"]);
                    continue;
                }
                object msg = JsonUtils.FromJsonData(data["data"], type);
                lock (m_lock)
                {
                    try
                    {
                        handler(connection, msg);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("GameServer: " + type.Name + " failed: " + e);
                    }
                }
            }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        lock (m_lock)
        {
            GoOffline(connection);
        }
        connection.Close();
    }

    void AcceptHttp()
    {
        try
        {
            while (true)
            {
                HttpListenerContext context = m_http.GetContext();
                string path = context.Request.Url.AbsolutePath;
                object reply;
                lock (m_lock)
                {
                    if (path == "/GetChooseServer")
                    {
                        ChooseServerRequest = JsonUtils.FromJson<RequestClientChooseServerInfo>(Uri.UnescapeDataString(context.Request.Url.Query.Substring(1)));
                        SelectServerAllData servers = new SelectServerAllData();
                        servers.hotUpdatePath = "http://127.0.0.1:" + HttpPort + "/HotUpdate";
                        servers.updateAppPath = UpdateAppPath;
                        foreach (string name in ServerNames)
                        {
                            servers.serverInfos.Add(new SelectServerInfo() { serverName = name, serverDescriptionName = Uri.EscapeDataString(name), status = 0, ip = "127.0.0.1", port = TcpPort });
                        }
                        reply = servers;
                    }
                    else if (path == "/IPGeolocation")
                    {
                        // the address the request came from; a loopback address has no country
                        reply = new IPGeolocationDetail() { ipv4 = context.Request.RemoteEndPoint.Address.ToString() };
                    }
                    else if (path == "/GetNotificationInfo")
                    {
                        reply = new List<NotificationInfo>(Notices);
                    }
                    else if (path == "/HotUpdate/Version.json")
                    {
                        reply = new Dictionary<string, string>() { { "appVersion", AppVersion } };
                    }
                    else if (path == "/")
                    {
                        // the real-time check reads only the Date header
                        reply = "";
                    }
                    else
                    {
                        reply = null;
                    }
                }
                HttpListenerResponse response = context.Response;
                response.Headers["Date"] = DateTime.UtcNow.ToString("r");
                response.StatusCode = reply == null ? 404 : 200;
                byte[] body = Encoding.UTF8.GetBytes(reply == null ? "" : reply as string ?? JsonUtils.ToJson(reply));
                try
                {
                    response.OutputStream.Write(body, 0, body.Length);
                    response.Close();
                }
                catch (Exception e) when (e is IOException || e is HttpListenerException)
                {
                    // the client went away
                }
            }
        }
        catch (HttpListenerException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
    }
}

/// <summary>
/// One client's TCP connection; account is set once it has logged in.
/// </summary>
public class Connection
{
    public Account account;
    public readonly StreamReader reader;
    readonly TcpClient m_client;
    readonly StreamWriter m_writer;

    public Connection(TcpClient client)
    {
        m_client = client;
        reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
        m_writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
        m_writer.AutoFlush = true;
    }

    public void Send(object msg)
    {
        JsonData data = new JsonData();
        data["type"] = msg.GetType().Name;
        data["data"] = JsonUtils.ToJsonData(msg);
        lock (m_writer)
        {
            try
            {
                m_writer.WriteLine(data.ToJson());
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }

    public void Close()
    {
        m_client.Close();
    }
}
