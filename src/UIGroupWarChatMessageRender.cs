/*
 * Renders one chat line into a label and reports the label's pixel size as this render's actual
 * size; setting Data only stores the value and marks the render invalid, and CommitData builds and
 * measures the text.
 */
using UnityEngine;

public class UIGroupWarChatMessageRender : UIActualSizeItemRenderer
{

    public UILabel label;

    protected string BuildMessage(GroupWarChatMessageValue value)
    {
        string subText = string.Empty;
        string msgText = "{0}";
        // Builds the platform id in white, the family name in green, the nickname in blue, then 說:
        // and the message, e.g. [3] [A] B 說:hi.
        subText += ColorConfig.FormatText("[" + value.platformid + "] ", ColorConfig.WhiteString);
        subText += ColorConfig.FormatText("[" + value.family_name + "] ", "[3cff00]");
        subText += string.Format(msgText, ColorConfig.FormatText(value.nickname, ColorConfig.BlueString));
        subText = subText + " 說:" + value.msg;
        return subText;
    }

    public override object Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
            mInvalidate = true;
        }
    }

    protected override void CommitData()
    {
        GroupWarChatMessageValue value = mData as GroupWarChatMessageValue;
        if (value != null)
        {
            label.text = BuildMessage(value);
            // MakePixelPerfect resizes the label to fit its new text, so the width and height read
            // next match this message.
            label.MakePixelPerfect();
            mActualWidth = label.width;
            mActualHeight = label.height;
        }
    }
}
