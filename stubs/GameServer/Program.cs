// Stand-in for the game's server: starts it and keeps it running until the process is stopped.
// Arguments: --tcp PORT (default 8183), --http PORT (default 8182; 0 picks a free one), --servers N (offers its
// own address under N names), --notice "TITLE|CONTENT" (a notice held for before login, repeatable),
// --app-version X.Y.Z (the application version its hot-update path serves), --apk-url URL.
// Standard input, a command a line, as the server's operators would: push ACCOUNT {"type":"<ClassName>","data":{...}}
// sends that message to the player if online.
using System;
using System.Threading;
using LitJson;

public static class Program
{
    public static void Main(string[] args)
    {
        GameServer server = new GameServer();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            switch (args[i])
            {
                case "--tcp": server.TcpPort = int.Parse(value); break;
                case "--http": server.HttpPort = int.Parse(value); break;
                case "--servers":
                    server.ServerNames.Clear();
                    for (int n = 1; n <= int.Parse(value); n++)
                    {
                        server.ServerNames.Add("Server " + n);
                    }
                    break;
                case "--notice":
                    string[] notice = value.Split('|');
                    server.Notices.Add(new NotificationInfo() { title = notice[0], content = notice.Length > 1 ? notice[1] : "" });
                    break;
                case "--app-version": server.AppVersion = value; break;
                case "--apk-url": server.UpdateAppPath = value; break;
                default: Console.WriteLine("unknown argument: " + args[i]); return;
            }
        }
        server.Start();
        Console.WriteLine("Game server stand-in: TCP 127.0.0.1:" + server.TcpPort + ", HTTP http://127.0.0.1:" + server.HttpPort + "/");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(' ', 3);
            try
            {
                if (parts.Length < 3 || parts[0] != "push") throw new FormatException("unknown command");
                JsonData data = JsonMapper.ToObject(parts[2]);
                object msg = JsonUtils.FromJsonData(data["data"], typeof(UserData).Assembly.GetType((string)data["type"], true));
                server.Do(() => server.Accounts[parts[1]].Send(msg));
            }
            catch (Exception e)
            {
                Console.WriteLine("usage: push ACCOUNT {\"type\":\"<ClassName>\",\"data\":{...}} (" + e.Message + ")");
            }
        }
        Thread.Sleep(Timeout.Infinite);
    }
}
