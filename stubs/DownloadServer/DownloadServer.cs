// Stand-in for the map client's download server (not reachable here): serves the files of one data folder over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace DownloadServer
{
    public class DownloadServer
    {
        public int port;
        public string dataFolder;
        public TcpListener listener;

        public string proxyUrl => "http://127.0.0.1:" + port;

        public static DownloadServer Start(string dataFolder)
        {
            DownloadServer server = new DownloadServer();
            server.dataFolder = Path.GetFullPath(dataFolder);
            server.listener = new TcpListener(IPAddress.Loopback, 0);
            server.listener.Start();
            server.port = ((IPEndPoint)server.listener.LocalEndpoint).Port;
            Task.Run(server.AcceptLoop);
            return server;
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(client));
            }
        }

        private async Task Handle(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);
                    string[] requestLine = (await reader.ReadLineAsync() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                    {
                        // Skip the headers up to the blank line.
                    }
                    string target = requestLine.Length > 1 ? requestLine[1] : "/";
                    string path = target.StartsWith("/") ? target : new Uri(target).AbsolutePath;
                    path = Uri.UnescapeDataString(path.Split('?')[0]).TrimStart('/');
                    string file = Path.Combine(dataFolder, path);
                    bool found = File.Exists(file);
                    byte[] body = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("Not Found: /" + path);
                    string status = found ? "200 OK" : "404 Not Found";
                    string type = found ? "application/octet-stream" : "text/plain; charset=utf-8";
                    string header = "HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nContent-Type: " + type + "\r\nConnection: close\r\n\r\n";
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(header));
                    await stream.WriteAsync(body);
                }
            }
            catch (Exception)
            {
                // A broken connection only ends that one request.
            }
        }
    }
}
