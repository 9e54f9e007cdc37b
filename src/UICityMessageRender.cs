/*
 * Draws a city chat line with a channel tag in front of the message that BuildMessage produces.
 * CommitData needs GetChannelTxt to run first, because GetChannelTxt fetches the sprite label
 * component and sets its depth before Refresh is called.
 */
using AssemblyCSharp;

public class UICityMessageRender : UIChatMessageRender
{
    private string GetChannelTxt(ChatMessageValue value)
    {
        if (mSpriteLabel == null)
            mSpriteLabel = label.GetComponent<UIChatAddSpriteAtLabel>();
        mSpriteLabel.SetDepth(13);
        // Notices get no tag. Channels 0, 3 and 2 get their own tags, two of them colored with
        // NGUI markup, and any other channel gets none.
        if (value.isNotice)
            return string.Empty;

        switch (value.channelId)
        {
            case 0:
                return "[世界]";
            case 3:
                return "[ff00ff][私聊][-]";
            case 2:
                return "[00ff00][家族][-]";
            default:
                return string.Empty;
        }
    }

    protected override void CommitData()
    {
        ChatMessageValue value = mData as ChatMessageValue;
        if (value != null)
        {
            label.text = GetChannelTxt(value) + BuildMessage(value);
            mSpriteLabel.Refresh();
        }
    }
}
