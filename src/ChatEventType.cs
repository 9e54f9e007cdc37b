    /// <summary>
    /// Declared at the top level. The extra indentation does not place it in a namespace.
    /// </summary>
    public class ChatEventType
    {
        /// <summary>
        /// SendSucceed
        /// </summary>
        public const string SEND_SUCCEED = "SendSucceed";

        /// <summary>
        /// RecvSucceed
        /// </summary>
        public const string RECV_SUCCEED = "RecvSucceed";

        /// <summary>
        /// ClickName
        /// </summary>
        public const string CLICK_NAME = "ClickName"; 

        public const string SHOW_PRIVATE = "ShowPrivate";

    }
