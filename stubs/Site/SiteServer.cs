// Stand-in of the article site www.51voa.com / down.51voa.com: serves files from a folder; not the real site.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Site
{
    public class SiteServer
    {
        readonly string root;
        TcpListener listener;

        public SiteServer(string root) { this.root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root)); }

        public int Start()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(Accept);
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop() { listener?.Stop(); }

        async Task Accept()
        {
            try { while (true) { var c = await listener.AcceptTcpClientAsync(); _ = Task.Run(() => Serve(c)); } }
            catch (Exception) { }
        }

        static string ReadLine(Stream s)
        {
            var b = new StringBuilder();
            int c;
            while ((c = s.ReadByte()) >= 0 && c != '\n') if (c != '\r') b.Append((char)c);
            return c < 0 && b.Length == 0 ? null : b.ToString();
        }

        void Serve(TcpClient c)
        {
            try
            {
                using (c)
                using (var s = c.GetStream())
                {
                    var parts = (ReadLine(s) ?? "").Split(' ');
                    string host = null, l;
                    while (!string.IsNullOrEmpty(l = ReadLine(s)))
                        if (l.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = l.Substring(5).Trim();
                    var target = parts.Length > 1 ? parts[1] : "/";
                    if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                    {
                        int i = target.IndexOf('/', 7);
                        host = i < 0 ? target.Substring(7) : target.Substring(7, i - 7);
                        target = i < 0 ? "/" : target.Substring(i);
                    }
                    int q = target.IndexOf('?');
                    if (q >= 0) target = target.Substring(0, q);
                    host = (host ?? "").Split(':')[0].ToLowerInvariant();
                    var file = Path.GetFullPath(Path.Combine(root, host, Uri.UnescapeDataString(target).TrimStart('/')));
                    byte[] body;
                    string status = "200 OK", type = "text/plain";
                    if (host.Length > 0 && file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
                    {
                        body = File.ReadAllBytes(file);
                        switch (Path.GetExtension(file).ToLowerInvariant())
                        {
                            case ".xml": type = "text/xml"; break;
                            case ".html": case ".htm": type = "text/html"; break;
                            case ".lrc": break;
                            case ".jpg": type = "image/jpeg"; break;
                            case ".mp3": type = "audio/mpeg"; break;
                            default: type = "application/octet-stream"; break;
                        }
                    }
                    else { status = "404 Not Found"; body = Encoding.ASCII.GetBytes("Not Found"); }
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    s.Write(head, 0, head.Length);
                    s.Write(body, 0, body.Length);
                    s.Flush();
                    c.Client.Shutdown(SocketShutdown.Send);
                }
            }
            catch (Exception) { }
        }

        public static void Main(string[] args)
        {
            var server = new SiteServer(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "../../../www"));
            Console.WriteLine(server.Start());
            Console.Out.Flush();
            Console.In.ReadToEnd();
            server.Stop();
        }
    }
}
