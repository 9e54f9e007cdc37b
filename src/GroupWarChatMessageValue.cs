/// <summary>
/// Plain data holder for one chat line's sender and text.
/// </summary>
public class GroupWarChatMessageValue
{

    public string platformid;
    public string family_name;
    public string nickname;
    public string msg;


}
