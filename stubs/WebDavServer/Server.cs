// Stand-in: a small WebDAV server over a local folder, bound to 127.0.0.1, in place of the IIS/SharePoint
// WebDAV folders FileUtility and FileTransferClient talk to. It answers PROPFIND, MKCOL, RMCOL, PUT, GET,
// DELETE and MOVE with the status codes IIS gives. Run: mono WebDavServer.exe <folder> [port]
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace WebDavServer
{
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;

        public Server(string rootFolder, int port)
        {
            this.root = Path.GetFullPath(rootFolder);
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            this.Url = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/";
            this.listener.Prefixes.Add(this.Url);
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        /// <summary>The server's root URL, ending with "/".</summary>
        public string Url { get; private set; }

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WebDavServer <folder> [port]");
                return;
            }
            using (Server server = new Server(args[0], args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 0))
            {
                Console.WriteLine("Serving " + server.root + " at " + server.Url + " (Enter stops)");
                Console.ReadLine();
            }
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        private void Serve()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    this.Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private string LocalPath(Uri url)
        {
            string relative = Uri.UnescapeDataString(url.AbsolutePath).Trim('/');
            string path = Path.GetFullPath(Path.Combine(this.root, relative.Replace('/', Path.DirectorySeparatorChar)));
            if (!path.StartsWith(this.root, StringComparison.Ordinal))
            {
                throw new UnauthorizedAccessException(url.ToString());
            }
            return path;
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = this.LocalPath(request.Url);
            bool isFile = File.Exists(path);
            bool isFolder = Directory.Exists(path);
            bool parentExists = Directory.Exists(Path.GetDirectoryName(path));
            int status;

            switch (request.HttpMethod)
            {
                case "PROPFIND":
                    if (!isFile && !isFolder)
                    {
                        status = 404;
                        break;
                    }
                    string depth = request.Headers["Depth"] ?? "infinity";
                    StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                        + "<D:multistatus xmlns:D=\"DAV:\" xmlns:g0=\"urn:schemas-microsoft-com:\">");
                    this.AppendResponse(xml, path, depth == "0" ? 0 : depth == "1" ? 1 : int.MaxValue);
                    xml.Append("</D:multistatus>");
                    byte[] body = Encoding.UTF8.GetBytes(xml.ToString());
                    response.StatusCode = 207;
                    response.ContentType = "text/xml; charset=\"utf-8\"";
                    response.OutputStream.Write(body, 0, body.Length);
                    return;
                case "GET":
                    if (!isFile)
                    {
                        status = 404;
                        break;
                    }
                    byte[] content = File.ReadAllBytes(path);
                    response.ContentType = "application/octet-stream";
                    response.ContentLength64 = content.Length;
                    response.OutputStream.Write(content, 0, content.Length);
                    return;
                case "PUT":
                    if (isFolder || !parentExists)
                    {
                        status = isFolder ? 405 : 409;
                        break;
                    }
                    using (FileStream file = File.Create(path))
                    {
                        request.InputStream.CopyTo(file);
                    }
                    status = isFile ? 200 : 201;
                    break;
                case "MKCOL":
                    status = isFile || isFolder ? 405 : !parentExists ? 409 : 201;
                    if (status == 201)
                    {
                        Directory.CreateDirectory(path);
                    }
                    break;
                case "RMCOL":
                    status = !isFolder ? 404 : Directory.GetFileSystemEntries(path).Length > 0 ? 409 : 200;
                    if (status == 200)
                    {
                        Directory.Delete(path);
                    }
                    break;
                case "DELETE":
                    status = isFile || isFolder ? 200 : 404;
                    if (isFile)
                    {
                        File.Delete(path);
                    }
                    else if (isFolder)
                    {
                        Directory.Delete(path, true);
                    }
                    break;
                case "MOVE":
                    string target = this.LocalPath(new Uri(request.Headers["Destination"]));
                    bool targetExists = File.Exists(target) || Directory.Exists(target);
                    if (!isFile && !isFolder)
                    {
                        status = 404;
                    }
                    else if (!Directory.Exists(Path.GetDirectoryName(target)))
                    {
                        status = 409;
                    }
                    else
                    {
                        if (File.Exists(target))
                        {
                            File.Delete(target);
                        }
                        else if (Directory.Exists(target))
                        {
                            Directory.Delete(target, true);
                        }
                        if (isFile)
                        {
                            File.Move(path, target);
                        }
                        else
                        {
                            Directory.Move(path, target);
                        }
                        status = targetExists ? 200 : 201;
                    }
                    break;
                default:
                    status = 405;
                    break;
            }
            response.StatusCode = status;
        }

        private void AppendResponse(StringBuilder xml, string path, int depth)
        {
            bool isFolder = Directory.Exists(path);
            FileSystemInfo info = isFolder ? (FileSystemInfo)new DirectoryInfo(path) : new FileInfo(path);
            string relative = path.Substring(this.root.Length).Replace(Path.DirectorySeparatorChar, '/').TrimStart('/');

            xml.Append("<D:response><D:href>").Append(SecurityElementEscape(Uri.EscapeUriString(this.Url + relative)))
               .Append("</D:href><D:propstat><D:prop><D:displayname>").Append(SecurityElementEscape(info.Name))
               .Append("</D:displayname><D:creationdate>").Append(info.CreationTimeUtc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture))
               .Append("</D:creationdate><D:getlastmodified>").Append(info.LastWriteTimeUtc.ToString("R", CultureInfo.InvariantCulture))
               .Append("</D:getlastmodified><g0:Win32LastAccessTime>").Append(info.LastAccessTimeUtc.ToString("R", CultureInfo.InvariantCulture))
               .Append("</g0:Win32LastAccessTime>");
            if (isFolder)
            {
                xml.Append("<D:resourcetype><D:collection/></D:resourcetype>");
            }
            else
            {
                xml.Append("<D:getcontentlength>").Append(((FileInfo)info).Length.ToString(CultureInfo.InvariantCulture))
                   .Append("</D:getcontentlength><D:resourcetype/>");
            }
            xml.Append("</D:prop><D:status>HTTP/1.1 200 OK</D:status></D:propstat></D:response>");

            if (isFolder && depth > 0)
            {
                foreach (string entry in Directory.GetFileSystemEntries(path))
                {
                    this.AppendResponse(xml, entry, depth - 1);
                }
            }
        }

        private static string SecurityElementEscape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }
    }
}
