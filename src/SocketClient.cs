using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Network
{
    /// <summary>
    /// The game socket: a TCP connection that carries SocketProtocol frames (see SocketProtocol).
    /// Connecting and reading run on a background thread; what they find is queued and handed to
    /// the listener from Update, on the main thread. Sending happens in Update too, once connected.
    /// </summary>
    class SocketClient
    {
        #region 變數
        /// <summary> frame bytes after the length: sn, dest, cmd (4 bytes each) and time (8) </summary>
        private const int HEAD_SIZE = 20;

        /// <summary> error given to OnReceiveFailed when a frame's body is no AMF3 value </summary>
        public const int ERROR_DECODE = -1;

        private ISocketListener mListener;

        /// <summary> dest-cmd key to the type a reply's body is copied into </summary>
        private Dictionary<string, Type> mProtocols;

        private TcpClient mClient;
        private NetworkStream mStream;
        private bool mConnected;

        /// <summary> raised by Stop, so that what an old connection's thread queued is dropped </summary>
        private int mGeneration;

        /// <summary> messages waiting for the connection </summary>
        private List<SocketProtocol> mSendQueue;

        /// <summary> what the background thread found, with the generation it belongs to </summary>
        private Queue<KeyValuePair<int, Action>> mEvents;
        #endregion

        public SocketClient(ISocketListener listener)
        {
            this.mListener = listener;
            this.mProtocols = new Dictionary<string, Type>();
            this.mSendQueue = new List<SocketProtocol>();
            this.mEvents = new Queue<KeyValuePair<int, Action>>();
        }

        /// <summary>
        /// Drops any connection and connects anew; the result reaches the listener from Update.
        /// </summary>
        public void Start(string host, int port)
        {
            Stop();
            int generation = this.mGeneration;
            TcpClient client = new TcpClient();
            this.mClient = client;
            Thread thread = new Thread(delegate() { Run(client, host, port, generation); });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Closes the connection; unsent messages and undelivered news of it are dropped.
        /// </summary>
        public void Stop()
        {
            this.mGeneration++;
            this.mConnected = false;
            this.mSendQueue.Clear();
            if (this.mClient != null)
            {
                this.mClient.Close();
                this.mClient = null;
            }
            this.mStream = null;
        }

        /// <summary>
        /// Queues a message; it is sent from Update once the socket is connected.
        /// </summary>
        public void PushMessage(SocketProtocol message)
        {
            this.mSendQueue.Add(message);
        }

        /// <summary>
        /// Replies of this dest-cmd key get an instance of this type, filled from the decoded body,
        /// as the "data" of their Response.
        /// </summary>
        public void RegisterProtocol(string key, Type type)
        {
            this.mProtocols[key] = type;
        }

        /// <summary>
        /// Each frame: hands what arrived to the listener, then sends what is queued.
        /// </summary>
        public void Update(float deltaTime)
        {
            while (true)
            {
                KeyValuePair<int, Action> item;
                lock (this.mEvents)
                {
                    if (this.mEvents.Count == 0)
                    {
                        break;
                    }
                    item = this.mEvents.Dequeue();
                }
                if (item.Key == this.mGeneration)
                {
                    item.Value();
                }
            }
            Flush();
        }

        #region Main thread
        private void Connected(NetworkStream stream)
        {
            this.mStream = stream;
            this.mConnected = true;
            this.mListener.OnConnected();
        }

        private void Disconnected()
        {
            Stop();
            this.mListener.OnDisconnected();
        }

        private void Received(SocketProtocol message)
        {
            Type type;
            string key = string.Format("{0}-{1}", message.Dest, message.Cmd);
            if (this.mProtocols.TryGetValue(key, out type) && (message.Response is ASObject || message.Response is object[]))
            {
                // the callbacks read the typed value as response["data"]
                object instance = Activator.CreateInstance(type);
                ObjectHelper.SetValue(instance, message.Response);
                ASObject response = new ASObject();
                response["data"] = instance;
                message.Response = response;
            }
            this.mListener.OnReceive(message);
        }

        private void Flush()
        {
            while (this.mConnected && this.mSendQueue.Count > 0)
            {
                SocketProtocol message = this.mSendQueue[0];
                this.mSendQueue.RemoveAt(0);
                byte[] frame = new byte[4 + HEAD_SIZE + message.Request.Length];
                BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(frame, 0, 4), HEAD_SIZE + message.Request.Length);
                BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(frame, 4, 4), message.Sn);
                BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(frame, 8, 4), message.Dest);
                BinaryPrimitives.WriteInt32BigEndian(new Span<byte>(frame, 12, 4), message.Cmd);
                BinaryPrimitives.WriteInt64BigEndian(new Span<byte>(frame, 16, 8), message.Time);
                Buffer.BlockCopy(message.Request, 0, frame, 4 + HEAD_SIZE, message.Request.Length);
                try
                {
                    this.mStream.Write(frame, 0, frame.Length);
                }
                catch (IOException)
                {
                    Disconnected();
                    return;
                }
                this.mListener.OnSend(message);
            }
        }
        #endregion

        #region Background thread
        private void Post(int generation, Action action)
        {
            lock (this.mEvents)
            {
                this.mEvents.Enqueue(new KeyValuePair<int, Action>(generation, action));
            }
        }

        private void Run(TcpClient client, string host, int port, int generation)
        {
            try
            {
                client.Connect(host, port);
            }
            catch (SocketException e)
            {
                Post(generation, delegate() { this.mListener.OnConnectFailed((int)e.SocketErrorCode); });
                return;
            }
            catch (ObjectDisposedException)
            {
                // stopped while connecting
                return;
            }
            catch (Exception)
            {
                Post(generation, delegate() { this.mListener.OnConnectFailed((int)SocketError.SocketError); });
                return;
            }

            byte[] length = new byte[4];
            try
            {
                // GetStream throws when Stop closed the client just after it connected
                NetworkStream stream = client.GetStream();
                Post(generation, delegate() { Connected(stream); });
                while (true)
                {
                    stream.ReadExactly(length, 0, 4);
                    int size = BinaryPrimitives.ReadInt32BigEndian(length);
                    if (size < HEAD_SIZE)
                    {
                        throw new IOException("frame of " + size + " bytes");
                    }
                    byte[] frame = new byte[size];
                    stream.ReadExactly(frame, 0, size);

                    SocketProtocol message = new SocketProtocol();
                    message.Sn = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(frame, 0, 4));
                    message.Dest = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(frame, 4, 4));
                    message.Cmd = BinaryPrimitives.ReadInt32BigEndian(new ReadOnlySpan<byte>(frame, 8, 4));
                    message.Time = BinaryPrimitives.ReadInt64BigEndian(new ReadOnlySpan<byte>(frame, 12, 8));
                    byte[] body = new byte[size - HEAD_SIZE];
                    Buffer.BlockCopy(frame, HEAD_SIZE, body, 0, body.Length);
                    try
                    {
                        message.Response = AMFCoder.Decode(body);
                    }
                    catch (Exception)
                    {
                        Post(generation, delegate() { this.mListener.OnReceiveFailed(ERROR_DECODE); });
                        continue;
                    }
                    Post(generation, delegate() { Received(message); });
                }
            }
            catch (Exception)
            {
                // closed by the server, by Stop, or broken
                Post(generation, Disconnected);
            }
        }
        #endregion
    }
}
