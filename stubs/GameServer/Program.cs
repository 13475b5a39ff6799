using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// GameServer [--port N] [--data version.json]: prints "listening on 127.0.0.1:PORT", then
    /// serves until it is stopped.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 0;
            string data = Path.Combine(AppContext.BaseDirectory, "version.json");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--data")
                {
                    data = Path.GetFullPath(args[i + 1]);
                }
            }
            using (var server = new ProxyServer(port, data))
            {
                Console.WriteLine("listening on 127.0.0.1:" + server.Port);
                Console.Out.Flush();
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
