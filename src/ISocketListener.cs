namespace Network
{
    /// <summary>
    /// SocketClient的通報: every call arrives on the main thread, from SocketClient.Update.
    /// </summary>
    interface ISocketListener
    {
        /// <summary> Socket連線成功 </summary>
        void OnConnected();

        /// <summary> Socket斷線: the server closed the connection or a read or write failed </summary>
        void OnDisconnected();

        /// <summary> Socket連線失敗, with the socket error code </summary>
        void OnConnectFailed(int error);

        /// <summary> A frame arrived whose body could not be decoded; the connection stays open </summary>
        void OnReceiveFailed(int error);

        /// <summary> 傳送成功: the frame of this message was written to the socket </summary>
        void OnSend(SocketProtocol message);

        /// <summary> Socket接受資料: a reply, with Response decoded </summary>
        void OnReceive(SocketProtocol message);
    }
}
