// Stand-in for the game server: one port on 127.0.0.1 for the game socket and for HTTP.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using Network;

namespace GameServer
{
    /// <summary>
    /// Accepts connections on 127.0.0.1. A connection whose first byte is an ASCII capital is HTTP
    /// (GET/POST, see HttpHandler); any other is the game socket, whose frames are those of the
    /// game's SocketClient: a 4-byte big-endian length of what follows, sn, dest and cmd as 4-byte
    /// big-endian ints, time as an 8-byte big-endian long, then the AMF3 body. A reply comes
    /// between the messages that the world pushes before and after it (sn 0).
    /// </summary>
    public class Server
    {
        private const int HEAD_SIZE = 20;

        private static readonly JsonSerializerOptions PrintOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private World mWorld;
        private TcpListener mListener;
        private List<TcpClient> mClients = new List<TcpClient>();
        private HttpHandler mHttp;

        public Server(World world)
        {
            mWorld = world;
        }

        /// <summary> the port listened on (the one the system chose when Start was given 0) </summary>
        public int Port { get; private set; }

        public string Host { get { return "127.0.0.1"; } }

        /// <summary> each socket request received, in order, as its log line: "dest-cmd sn=N args" </summary>
        public List<string> Received { get; } = new List<string>();

        public void Start(int port)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            mHttp = new HttpHandler(mWorld, Host, Port);
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            mListener.Stop();
            lock (mClients)
            {
                foreach (TcpClient client in mClients)
                {
                    client.Close();
                }
                mClients.Clear();
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = mListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (mClients)
                {
                    mClients.Add(client);
                }
                Thread thread = new Thread(delegate() { Serve(client); });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                byte[] first = new byte[1];
                if (client.Client.Receive(first, 0, 1, SocketFlags.Peek) == 1)
                {
                    if (first[0] >= 'A' && first[0] <= 'Z')
                    {
                        mHttp.Serve(client.GetStream());
                    }
                    else
                    {
                        ServeGame(client.GetStream());
                    }
                }
            }
            catch (Exception)
            {
                // the client went away or the server stops
            }
            finally
            {
                lock (mClients)
                {
                    mClients.Remove(client);
                }
                client.Close();
            }
        }

        private void ServeGame(NetworkStream stream)
        {
            byte[] length = new byte[4];
            while (true)
            {
                stream.ReadExactly(length, 0, 4);
                int size = BinaryPrimitives.ReadInt32BigEndian(length);
                if (size < HEAD_SIZE)
                {
                    Console.WriteLine("bad frame of " + size + " bytes, connection closed");
                    return;
                }
                byte[] frame = new byte[size];
                stream.ReadExactly(frame, 0, size);
                int sn = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(frame, 0, 4));
                int dest = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(frame, 4, 4));
                int cmd = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(frame, 8, 4));
                byte[] body = new byte[size - HEAD_SIZE];
                Buffer.BlockCopy(frame, HEAD_SIZE, body, 0, body.Length);
                string key = dest + "-" + cmd;

                string args;
                try
                {
                    args = JsonSerializer.Serialize(AMFCoder.Decode(body), PrintOptions);
                }
                catch (Exception e)
                {
                    args = "(body not decoded: " + e.Message + ")";
                }
                object reply = mWorld.NextReply(key);
                lock (Received)
                {
                    Received.Add(key + " sn=" + sn + " " + args);
                }
                Console.WriteLine(key + " sn=" + sn + " " + args + (reply == null ? " (no reply)" : string.Empty));
                if (reply == null)
                {
                    continue;
                }

                Push(stream, mWorld.PushesBefore(reply));
                Send(stream, sn, dest, cmd, reply);
                Push(stream, mWorld.Pushes(reply));
            }
        }

        private static void Push(NetworkStream stream, List<KeyValuePair<string, object>> pushes)
        {
            foreach (KeyValuePair<string, object> push in pushes)
            {
                string[] pair = push.Key.Split('-');
                Console.WriteLine("push " + push.Key + " " + JsonSerializer.Serialize(push.Value, PrintOptions));
                Send(stream, 0, int.Parse(pair[0]), int.Parse(pair[1]), push.Value);
            }
        }

        private static void Send(NetworkStream stream, int sn, int dest, int cmd, object body)
        {
            byte[] replyBody = AMFCoder.Encode(body);
            byte[] replyFrame = new byte[4 + HEAD_SIZE + replyBody.Length];
            BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(replyFrame, 0, 4), HEAD_SIZE + replyBody.Length);
            BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(replyFrame, 4, 4), sn);
            BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(replyFrame, 8, 4), dest);
            BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(replyFrame, 12, 4), cmd);
            BinaryPrimitives.WriteInt64BigEndian(new Span<byte>(replyFrame, 16, 8), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            Buffer.BlockCopy(replyBody, 0, replyFrame, 4 + HEAD_SIZE, replyBody.Length);
            stream.Write(replyFrame, 0, replyFrame.Length);
        }
    }
}
