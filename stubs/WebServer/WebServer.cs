// Stand-in for the wallpaper site, which this project does not rebuild: a small web server
// (HTTP/1.0 over a TcpListener) on 127.0.0.1 that serves the pictures of a folder. "WebServer.exe FOLDER [PORT]" (port 80 by
// default). A path naming a file gives the file (its query ignored). Every picture address it hands
// out carries the picture's pic_id (its file name without extension), as the site's do.
// Controller.ashx?Action=random answers with the address of a picture of the folder picked at
// random. Any other path gives a page that links each picture with action=preview and
// action=readfile, as the site's pages do.
using System;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace WebServer
{
    internal static class Program
    {
        private static readonly string[] Pictures = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };
        private static readonly Random Random = new Random();

        private static int Main(string[] args)
        {
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: WebServer.exe FOLDER [PORT]");
                return 2;
            }
            string root = Path.GetFullPath(args[0]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 80);
            listener.Start();
            Console.WriteLine("serving " + root);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    try
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                        string host = "127.0.0.1", line;
                        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                        {
                            if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                            {
                                host = line.Substring(5).Trim();
                            }
                        }
                        if (request.Length > 1)
                        {
                            Answer(root, new Uri("http://" + host + request[1]), stream);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.Message);
                    }
                }
            }
        }

        private static void Answer(string root, Uri url, Stream output)
        {
            string path = Uri.UnescapeDataString(url.AbsolutePath).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(root, path));
            string host = "http://" + url.Authority + "/";
            NameValueCollection query = HttpUtility.ParseQueryString(url.Query);
            string[] pictures = Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .Where(f => Pictures.Contains(Path.GetExtension(f).ToLower()))
                .Select(f => f.Substring(root.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/'))
                .OrderBy(f => f)
                .Select(f => host + f + "?pic_id=" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(f))).ToArray();

            if (file.StartsWith(root) && File.Exists(file))
            {
                Send(output, Pictures.Contains(Path.GetExtension(file).ToLower()) ? "image/" + Path.GetExtension(file).TrimStart('.') : "application/octet-stream", File.ReadAllBytes(file));
                return;
            }

            if (path.EndsWith("Controller.ashx", StringComparison.OrdinalIgnoreCase) && "random".Equals(query["Action"], StringComparison.OrdinalIgnoreCase))
            {
                Send(output, "text/plain", Encoding.UTF8.GetBytes(pictures.Length == 0 ? string.Empty : pictures[Random.Next(pictures.Length)]));
            }
            else
            {
                StringBuilder page = new StringBuilder("<html><body>");
                foreach (string picture in pictures)
                {
                    page.AppendFormat("<p><img src=\"{0}\" width=\"75\"> <a href=\"{0}&action=preview\">preview</a> <a href=\"{0}&action=readfile\">download</a></p>", picture);
                }
                Send(output, "text/html", Encoding.UTF8.GetBytes(page.Append("</body></html>").ToString()));
            }
        }

        private static void Send(Stream output, string contentType, byte[] body)
        {
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            output.Write(head, 0, head.Length);
            output.Write(body, 0, body.Length);
        }
    }
}
