// Stand-in for the game server: its web side (channel list, XML data bundle, account pages) over HTTP/1.1.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// Answers one HTTP request a connection (GET or POST, Connection: close):
    /// /Channel.xml and /backup/Channel.xml: the world's channel list pointing at this server;
    /// /data/xml.zip and /data/script.zip: the files of the world's xml and script folders,
    /// zipped when asked; any path the world's pages hold: that text; anything else: 404.
    /// </summary>
    class HttpHandler
    {
        private World mWorld;
        private string mHost;
        private int mPort;

        public HttpHandler(World world, string host, int port)
        {
            mWorld = world;
            mHost = host;
            mPort = port;
        }

        public void Serve(Stream stream)
        {
            string head = ReadHead(stream);
            string[] lines = head.Split("\r\n");
            string[] request = lines[0].Split(' ');
            string method = request[0];
            string target = request.Length > 1 ? request[1] : "/";
            int contentLength = 0;
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0 && lines[i].Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                {
                    contentLength = int.Parse(lines[i].Substring(colon + 1).Trim());
                }
            }
            byte[] content = new byte[contentLength];
            stream.ReadExactly(content, 0, contentLength);

            int query = target.IndexOf('?');
            string path = Uri.UnescapeDataString(query >= 0 ? target.Substring(0, query) : target).Trim();

            int status = 200;
            string type = "text/plain; charset=utf-8";
            byte[] body;
            string page = mWorld.Page(path);
            if (path == "/Channel.xml" || path == "/backup/Channel.xml")
            {
                type = "text/xml; charset=utf-8";
                body = Encoding.UTF8.GetBytes(mWorld.ChannelXml(mHost, mPort));
            }
            else if (path == "/data/xml.zip")
            {
                type = "application/zip";
                body = Zip(mWorld.XmlFolder);
            }
            else if (path == "/data/script.zip")
            {
                type = "application/zip";
                body = Zip(mWorld.ScriptFolder);
            }
            else if (page != null)
            {
                body = Encoding.UTF8.GetBytes(page);
            }
            else
            {
                status = 404;
                body = Encoding.UTF8.GetBytes("not found");
            }
            Console.WriteLine("HTTP " + method + " " + target + (contentLength > 0 ? " " + Encoding.UTF8.GetString(content) : string.Empty) + " -> " + status);

            string answer = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n"
                + "Content-Type: " + type + "\r\n"
                + "Content-Length: " + body.Length + "\r\n"
                + "Connection: close\r\n\r\n";
            byte[] answerHead = Encoding.ASCII.GetBytes(answer);
            stream.Write(answerHead, 0, answerHead.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        /// <summary> request line and headers, up to the empty line </summary>
        private static string ReadHead(Stream stream)
        {
            MemoryStream head = new MemoryStream();
            int matched = 0;
            while (matched < 4)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }
                head.WriteByte((byte)b);
                matched = (b == (matched % 2 == 0 ? '\r' : '\n')) ? matched + 1 : (b == '\r' ? 1 : 0);
            }
            return Encoding.ASCII.GetString(head.ToArray(), 0, (int)head.Length - 4);
        }

        /// <summary> the files under a folder, by their paths in it; an empty zip without one </summary>
        private static byte[] Zip(string folder)
        {
            MemoryStream stream = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                if (folder != null && Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        string name = Path.GetRelativePath(folder, file).Replace('\\', '/');
                        using (Stream entry = zip.CreateEntry(name).Open())
                        using (FileStream input = File.OpenRead(file))
                        {
                            input.CopyTo(entry);
                        }
                    }
                }
            }
            return stream.ToArray();
        }
    }
}
