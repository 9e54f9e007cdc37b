/// <summary>
/// 聊天室用户
/// </summary>
public class ChatUserValue{
    public int playerId;
    public int heroId;
    public int headId;
    public int level;
    public int power;
}

/// <summary>
/// 聊天室消息
/// </summary>
public class ChatMessageValue{
    public int channelId;
    public string specilId;
    //文字消息
    public string msg;

    //用户信息
    public int playerId;
    /// <summary>
    /// playerId repeats data.playerId from ChatUserValue, and nothing here keeps the two in step.
    /// </summary>
    public string playerName;
    public int vip;
    public string common_id;
    public string tname;
    public string pname;

    /// <summary>
    /// Sender profile as a nested ChatUserValue, alongside the flat name, vip and id fields.
    /// </summary>
    public ChatUserValue data;

    public bool isNotice;

    public string huid;
}
/// <summary>
/// 聊天室黑名单列表
/// </summary>
public class ChatBlackUserValue{
    public string userid;//用户ID
    public string username;//用户名字
    /// <summary>
    /// Parameterless constructor, so both fields stay null until assigned.
    /// </summary>
    public ChatBlackUserValue(){}
}
