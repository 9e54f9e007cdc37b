/*
 * Renders one chat message into an NGUI label using color and [url] markup. Setting Data only
 * marks the render invalid; CommitData then builds the text, refreshes the sprite label and
 * records the label's size as the render's actual size. Other players' names are links whose
 * target holds the sender's details, and a click on one raises "ClickName" with that string.
 */
using UnityEngine;
using AssemblyCSharp;

public class UIChatMessageRender : UIActualSizeItemRenderer
{
    public UILabel label;
    protected UIChatAddSpriteAtLabel mSpriteLabel;

    //处理点击玩家名字事件
    void OnClick()
    {
        // The url is empty unless the click landed on a linked name, so clicks elsewhere raise
        // nothing.
        string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
        if (string.IsNullOrEmpty(url) == false && eventHandler != null)
        {
            eventHandler("ClickName", url);
        }
    }

    /// <summary>
    /// Build display message string.
    /// type	描述	
    /// 0	世界	
    /// 1	广播	
    /// 3	私聊	隐藏在聊天窗口显示的名称
    /// 2   公会聊天
    /// 5   系统喇叭   带<>   
    /// 7   系统提示聊天
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected string BuildMessage(ChatMessageValue value)
    {
        if (mSpriteLabel == null)
            mSpriteLabel = label.GetComponent<UIChatAddSpriteAtLabel>();
        string msg = string.Empty;
        // The field order name|playerId|level|power|heroId|headId matches the indexes that
        // ChatUserController reads.
        string url = value.playerName+"|"+value.data.playerId+"|"+value.data.level+"|"+value.data.power
                           +"|"+value.data.heroId+"|"+value.data.headId;
        var user = GlobalModel.GetUser();
        if (value.channelId != 3)
        {
            // A notice shows the sender as a red "<name> " followed by the raw text. A normal
            // message adds an optional green [vip] tag and a purple title tag, then the blue name,
            // linked unless it is the current user. Next comes a guild logo name in braces when
            // huid matches an entry, then " 說:" and the text. Ignoring color markup, title
            // "Knights", sender "Ann" and text "hi" give "[Knights]Ann 說:hi".
            if (value.isNotice)
            {
                const string str = "<{0}> ";
                msg += ColorConfig.FormatText(string.Format(str, value.playerName), ColorConfig.RedString);
                msg += value.msg;
            }
            else
            {
                const string str = "{0}";
                if (value.vip > 0 && Config.IsShowVip)
                    msg += ColorConfig.FormatText("[vip]", ColorConfig.GreenString);
                if (value.tname != string.Empty)
                    msg += ColorConfig.FormatText("["+value.tname+"]", ColorConfig.PurpleString);
                var usertext = string.Empty;
                if (value.playerId != user.id)
                    usertext = "[url=" + url + "]{0}[/url]";
                else
                    usertext = str;
                msg += string.Format(usertext, ColorConfig.FormatText(value.playerName, ColorConfig.BlueString));
                if (value.huid != string.Empty) {
                    XmlGVGZuHui zuihui = XmlModel.Get<XmlGVGZuHui>(value.huid);
                    if(zuihui != null)
                    {
                        msg += "{" + zuihui.logo_pic + "}";
                    }
                    else
                        msg += "";
                }
                msg += " 說:" + value.msg;
            }
        }
        else
        {
            // A private line reads "你 對 target" for the user's own messages and "sender 對 你", with
            // the sender linked, for received ones.
            if (value.playerId == GlobalModel.GetUser().id)
            {
                msg += ColorConfig.FormatText("你", ColorConfig.BlueString);
                msg += ColorConfig.FormatText(" 對 ", "[00ff00]");
                msg += ColorConfig.FormatText(value.pname, ColorConfig.BlueString);
            }
            else
            {                   
                msg += "[url=" + url + "]" + ColorConfig.FormatText(value.playerName, ColorConfig.BlueString) + "[/url]";
                msg += ColorConfig.FormatText(" 對 ", "[00ff00]");
                msg += ColorConfig.FormatText("你", ColorConfig.BlueString);
            }
            msg += " 說:" + value.msg;
        }
        return msg;
    }

    public override System.Object Data
    {
        set
        {
            mData = value;
            // Setting the flag leaves the commit to the caller, and ChatController calls Validate
            // right after setting Data.
            mInvalidate = true;
        }

        get
        {
            return mData;
        }
    }

    protected override void CommitData()
    {
        var message = this.mData as ChatMessageValue;
        if (message != null)
        {
            label.text = BuildMessage(message);
            mSpriteLabel.Refresh();
            label.MakePixelPerfect();
            mActualWidth = label.width;
            mActualHeight = label.height;
        }
    }

}
