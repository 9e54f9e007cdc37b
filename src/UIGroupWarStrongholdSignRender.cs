/// <summary>
/// Fills a registration row from a GroupWarSigninfoValue: totem pattern, family name, platform id
/// and previous rank. Data of any other type leaves the row unchanged.
/// </summary>
public class UIGroupWarStrongholdSignRender : UIItemRenderer
{
    UIPatternItemRenderer mPattern;
    UILabel mName;
    UILabel mServer;
    UILabel mRank;

    protected override void Start()
    {
        mPattern = UnityHelper.Get<UIPatternItemRenderer>(transform, "PatternItemRenderer");
        mName = UnityHelper.GetLabel(transform, "Name");
        mServer = UnityHelper.GetLabel(transform, "Server");
        mRank = UnityHelper.GetLabel(transform, "Rank");
        base.Start();
    }

    protected override void CommitData()
    {
        GroupWarSigninfoValue vo = mData as GroupWarSigninfoValue;
        if (vo != null)
        {
            mPattern.Data = vo.pattern;
            // The platform id is shown wrapped in square brackets.
            mServer.text = "[" + vo.platformid + "]";
            mName.text = vo.family_name;
            mRank.text = vo.order_num.ToString();
        }
    }
}
