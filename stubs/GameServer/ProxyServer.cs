// Stand-in of the game's web server. It listens on 127.0.0.1 only and is reached as the game's
// http_proxy/https_proxy, so the game's fixed URLs stay as they are. It answers the version query
// from its data file, always refuses an activation code, and refuses the install-check connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class ProxyServer : IDisposable
    {
        readonly TcpListener listener;
        readonly string dataFile;
        volatile bool running = true;

        /// <summary>
        /// Starts listening on 127.0.0.1 at the port (0 picks a free one).
        /// </summary>
        public ProxyServer(int port, string dataFile)
        {
            this.dataFile = dataFile;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        /// <summary>
        /// The requests served, a line each, as printed.
        /// </summary>
        public readonly System.Collections.Concurrent.ConcurrentQueue<string> Log = new System.Collections.Concurrent.ConcurrentQueue<string>();

        public string ProxyUrl
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    string requestLine = ReadLine(stream);
                    if (string.IsNullOrEmpty(requestLine))
                    {
                        return;
                    }
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string line;
                    while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                    {
                        int i = line.IndexOf(':');
                        if (i > 0)
                        {
                            headers[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                        }
                    }
                    string body = "";
                    if (headers.TryGetValue("Content-Length", out var len) && int.TryParse(len, out int n) && n > 0)
                    {
                        var buf = new byte[n];
                        int read = 0;
                        while (read < n)
                        {
                            int r = stream.Read(buf, read, n - read);
                            if (r <= 0)
                            {
                                break;
                            }
                            read += r;
                        }
                        body = Encoding.UTF8.GetString(buf, 0, read);
                    }
                    string[] parts = requestLine.Split(' ');
                    var (status, reply) = Answer(parts[0], parts.Length > 1 ? parts[1] : "", body);
                    string entry = "[GameServer] " + parts[0] + " " + (parts.Length > 1 ? parts[1] : "") + " -> " + status;
                    Log.Enqueue(entry);
                    Console.WriteLine(entry);
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    string head = "HTTP/1.1 " + status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head), 0, head.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (IOException)
                {
                }
            }
        }

        static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                if (b == '\n')
                {
                    break;
                }
                if (b != '\r')
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }

        static Dictionary<string, string> Form(string query)
        {
            var d = new Dictionary<string, string>();
            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = pair.IndexOf('=');
                string k = Uri.UnescapeDataString(i < 0 ? pair : pair.Substring(0, i));
                d[k] = i < 0 ? "" : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
            }
            return d;
        }

        /// <summary>
        /// The reply to one request: its status line and JSON body.
        /// </summary>
        (string status, string body) Answer(string method, string target, string body)
        {
            if (method == "CONNECT")
            {
                // The install check's https connection.
                return ("403 Forbidden", "{}");
            }
            Uri uri;
            if (!Uri.TryCreate(target, UriKind.Absolute, out uri))
            {
                return ("400 Bad Request", "{}");
            }
            var fields = Form(uri.Query.TrimStart('?'));
            foreach (var kv in Form(body))
            {
                fields[kv.Key] = kv.Value;
            }
            fields.TryGetValue("ac", out var ac);
            switch (uri.AbsolutePath)
            {
                case "/hykb/gave/api/ApiGameActionV2.php":
                    if (ac == "readgameversion" && File.Exists(dataFile))
                    {
                        return ("200 OK", File.ReadAllText(dataFile));
                    }
                    return ("200 OK", "{\"code\":\"101\"}");
                case "/hykb/admincdkey/codesapi.php":
                    // Activation codes are a licence check: every code is refused.
                    return ("200 OK", "{\"code\":\"102\",\"msg\":\"invalid code\"}");
                case "/qudao/cyrerio/api.php":
                    return ("403 Forbidden", "{}");
                default:
                    return ("404 Not Found", "{}");
            }
        }

        public void Dispose()
        {
            running = false;
            listener.Stop();
        }
    }
}
