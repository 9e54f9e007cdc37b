/*
 * Fills one sign-up row from GroupWarSignValue with level, formation pattern, bracketed pid and
 * the name from fn; a null or other data type leaves it unchanged.
 */
using UnityEngine;

/// <summary>
/// 跨服战报名Render
/// </summary>
public class UIGroupWarSignRender : UIItemRenderer
{
    /// <summary>
    /// 阵型
    /// </summary>
    UIPatternItemRenderer mPattern;

    /// <summary>
    /// 服务器
    /// </summary>
    UILabel mServer;

    /// <summary>
    /// 玩家名
    /// </summary>
    UILabel mName;

    /// <summary>
    /// 玩家等级
    /// </summary>
    UILabel mLevel;

    protected override void Start()
    {
        mPattern = UnityHelper.Get<UIPatternItemRenderer>(transform, "Pattern");
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mServer = UnityHelper.GetLabel(transform, "Server");
        mName = UnityHelper.GetLabel(transform, "Name");

        base.Start();
    }

    protected override void CommitData()
    {
        var value = mData as GroupWarSignValue;
        if (value != null)
        {
            mLevel.text = value.level.ToString();
            mPattern.Data = value.pattern;
            mServer.text = "[" + value.pid + "]";
            mName.text = value.fn;
        }
    }
}
