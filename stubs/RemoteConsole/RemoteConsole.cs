// Stand-in for the remote debug console plug-in: invokes the game's [RemoteInvoking] methods sent to it over TCP.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using UnityEngine;

namespace UnityRemoteConsole
{
    /// <summary>
    /// Listens on the address it is given (tcp://127.0.0.1:PORT; the game's URLConfig "RemoteConsole") for one command a line:
    /// a method's RemoteInvoking name (or its C# name) and its parameters separated by spaces, or "list".
    /// Each command runs on the main thread in the next frame and is answered "ok" or "error: ..." ("list" first
    /// writes a line per command). A missing parameter takes its ParamsDescription default, else its C# default.
    /// </summary>
    public class RemoteConsole : MonoBehaviour
    {
        const BindingFlags c_methods = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        readonly ConcurrentQueue<KeyValuePair<string, StreamWriter>> m_requests = new ConcurrentQueue<KeyValuePair<string, StreamWriter>>();
        readonly List<MethodInfo> m_commands = new List<MethodInfo>();
        TcpListener m_listener;

        /// <summary>
        /// Makes the console object (kept across scenes) and starts listening; null when there is no address
        /// or it is taken. The commands are the attributed methods of the assemblies loaded beside it.
        /// </summary>
        public static RemoteConsole Listen(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogWarning("RemoteConsole: no address to listen on");
                return null;
            }
            Uri uri = new Uri(url);
            TcpListener listener = new TcpListener(IPAddress.Parse(uri.Host), uri.Port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Debug.LogError("RemoteConsole: cannot listen on " + url + ": " + e.Message);
                return null;
            }
            GameObject go = new GameObject("[RemoteConsole]");
            DontDestroyOnLoad(go);
            RemoteConsole console = go.AddComponent<RemoteConsole>();
            foreach (Type type in AssemblyLoadContext.GetLoadContext(typeof(RemoteInvoking).Assembly).Assemblies.SelectMany(a => a.GetTypes()))
            {
                foreach (MethodInfo method in type.GetMethods(c_methods))
                {
                    if (method.IsDefined(typeof(RemoteInvoking), false))
                    {
                        console.m_commands.Add(method);
                    }
                }
            }
            console.m_listener = listener;
            new Thread(console.Accept) { IsBackground = true }.Start();
            Debug.Log("RemoteConsole: listening on " + console.m_listener.LocalEndpoint + ", " + console.m_commands.Count + " commands");
            return console;
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_listener.AcceptTcpClient();
                    new Thread(() => Read(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void Read(TcpClient client)
        {
            StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
            StreamWriter writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        m_requests.Enqueue(new KeyValuePair<string, StreamWriter>(line.Trim(), writer));
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        void Update()
        {
            KeyValuePair<string, StreamWriter> request;
            while (m_requests.TryDequeue(out request))
            {
                string reply;
                try
                {
                    reply = Run(request.Key) + "ok";
                }
                catch (Exception e)
                {
                    if (e is TargetInvocationException)
                    {
                        e = e.InnerException;
                        Debug.LogError("RemoteConsole: " + request.Key + "\n" + e);
                    }
                    reply = "error: " + e.Message;
                }
                try
                {
                    request.Value.WriteLine(reply);
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>
        /// Runs one command line; returns the lines to send before "ok" and throws on an error.
        /// </summary>
        string Run(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words[0] == "list")
            {
                StringBuilder list = new StringBuilder();
                foreach (MethodInfo method in m_commands)
                {
                    RemoteInvoking info = method.GetCustomAttribute<RemoteInvoking>();
                    list.Append(info.methodType + "/" + info.name + " (" + method.Name + ")");
                    foreach (ParameterInfo parameter in method.GetParameters())
                    {
                        list.Append(" " + parameter.Name);
                        foreach (ParamsDescription description in method.GetCustomAttributes<ParamsDescription>())
                        {
                            if (description.paramName == parameter.Name && description.paramsDescriptionName != null)
                            {
                                list.Append("(" + description.paramsDescriptionName + ")");
                            }
                        }
                        list.Append(":" + parameter.ParameterType.Name);
                        object value;
                        if (TryGetDefault(method, parameter, out value))
                        {
                            list.Append("=" + value);
                        }
                    }
                    list.AppendLine();
                }
                return list.ToString();
            }
            MethodInfo command = m_commands.Find(m => m.GetCustomAttribute<RemoteInvoking>().name == words[0] || m.Name == words[0]);
            if (command == null)
            {
                throw new ArgumentException("unknown command: " + words[0]);
            }
            ParameterInfo[] parameters = command.GetParameters();
            if (words.Length - 1 > parameters.Length)
            {
                throw new ArgumentException(words[0] + " takes " + parameters.Length + " parameter(s)");
            }
            object[] args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                object value;
                if (i + 1 < words.Length)
                {
                    value = words[i + 1];
                }
                else if (!TryGetDefault(command, parameters[i], out value))
                {
                    throw new ArgumentException(words[0] + " needs " + parameters[i].Name);
                }
                args[i] = value == null ? null : Convert.ChangeType(value, parameters[i].ParameterType, CultureInfo.InvariantCulture);
            }
            command.Invoke(null, args);
            return "";
        }

        /// <summary>
        /// The value a parameter takes when not given: its ParamsDescription's default-value method (a static
        /// method of the command's class, found by name), else its C# default.
        /// </summary>
        static bool TryGetDefault(MethodInfo command, ParameterInfo parameter, out object value)
        {
            foreach (ParamsDescription description in command.GetCustomAttributes<ParamsDescription>())
            {
                MethodInfo method = description.getDefaultValueMethodName == null ? null : command.DeclaringType.GetMethod(description.getDefaultValueMethodName, c_methods, null, Type.EmptyTypes, null);
                if (description.paramName == parameter.Name && method != null)
                {
                    value = method.Invoke(null, null);
                    return true;
                }
            }
            value = parameter.DefaultValue;
            return parameter.HasDefaultValue;
        }

        void OnDestroy()
        {
            m_listener.Stop();
        }
    }
}
