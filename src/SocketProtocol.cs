namespace Network
{
    /// <summary>
    /// One message of the game socket. On the wire it is a frame: a 4-byte big-endian length of
    /// what follows, then Sn, Dest and Cmd as 4-byte big-endian ints, Time as an 8-byte big-endian
    /// long, then the AMF3 body (Request when sent, decoded into Response when received).
    /// </summary>
    class SocketProtocol
    {
        /// <summary> 序號: a reply carries the sn of its request </summary>
        public int Sn { get; set; }

        public int Dest { get; set; }

        public int Cmd { get; set; }

        public long Time { get; set; }

        /// <summary> AMF3 encoded body of a request </summary>
        public byte[] Request { get; set; }

        /// <summary> Decoded body of a reply </summary>
        public object Response { get; set; }
    }
}
