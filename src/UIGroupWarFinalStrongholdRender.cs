/// <summary>
/// Shows a stronghold's state from the flag in its building value: 0 hides both the holder block
/// and the fighting marker, 1 shows only the fighting marker, and any other value shows the
/// holder's pattern and family name. Start finds the child widgets under Master and connects the
/// Sign button's click to OnClickSign.
/// </summary>
public class UIGroupWarFinalStrongholdRender : UIItemRenderer
{
    private UnityEngine.GameObject mMaster;

    private UnityEngine.GameObject mFighting;

    private UIPatternItemRenderer mPattern;

    private UILabel mName;

    private UIButton mSign;

    protected override void Start()
    {
        mMaster = UnityHelper.GetObject(transform, "Master");
        mFighting = UnityHelper.GetObject(transform, "Fighting");
        mPattern = UnityHelper.Get<UIPatternItemRenderer>(mMaster, "Pattern");
        mName = UnityHelper.GetLabel(mMaster, "Name");
        mSign = UnityHelper.GetButton(transform, "Sign");
        EventDelegate.Add(mSign.onClick, OnClickSign);

        base.Start();
    }

    protected override void CommitData()
    {
        GroupWarBuildingInfoValue value = mData as GroupWarBuildingInfoValue;
        if (value.flag == 0)
        {
            mMaster.SetActive(false);
            mFighting.SetActive(false);
        }
        else if (value.flag == 1)
        {
            mMaster.SetActive(false);
            mFighting.SetActive(true);
        }
        else
        {
            mMaster.SetActive(true);
            mFighting.SetActive(false);
            mPattern.Data = value.pattern;
            mName.text = value.family_name;
        }
    }

    private void OnClickSign()
    {
    }
}
