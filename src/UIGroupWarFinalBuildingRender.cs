/*
 * Shows a building's holder or battle state. Start finds the holder block (pattern and name), the
 * fighting marker and the optional Sign child. CommitData chooses what to show from the isPalace
 * flag and the building value, and SetSignStatus separately drives the sign's visibility and text.
 */
using UnityEngine;

public class UIGroupWarFinalBuildingRender : UIItemRenderer
{
    private GameObject mMaster;

    private GameObject mFighting;

    private UIPatternItemRenderer mPattern;

    private UILabel mName;

    private Transform mSign;

    public bool isPalace;

    protected override void Start()
    {
        mMaster = UnityHelper.GetObject(transform, "Master");
        mFighting = UnityHelper.GetObject(transform, "Fighting");
        mPattern = UnityHelper.Get<UIPatternItemRenderer>(mMaster, "Pattern");
        mName = UnityHelper.GetLabel(mMaster, "Name");
        mSign = transform.Find("Sign");

        base.Start();
    }

    protected override void CommitData()
    {
        GroupWarBuildingInfoValue value = mData as GroupWarBuildingInfoValue;
        // A palace always shows the holder block and ignores flag; its fighting marker and sign
        // are left as they were.
        if (isPalace)
        {
            mMaster.SetActive(true);
            mPattern.Data = value.pattern;
            mName.text = value.family_name;

            // The pattern and name are hidden only when both are empty, and shown again for
            // later data that has either.
            if (value.pattern == string.Empty && value.family_name == string.Empty)
            {
                mPattern.gameObject.SetActive(false);
                mName.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                mPattern.gameObject.SetActive(true);
                mName.transform.parent.gameObject.SetActive(true);
            }

            return;
        }

        // flag 0 hides both blocks, 1 shows only the fighting marker, and any other value (e.g. 2)
        // shows the holder; flag 0 leaves the sign as it was, while the other two hide it.
        if (value.flag == 0)
        {
            mMaster.SetActive(false);
            mFighting.SetActive(false);
        }
        else if (value.flag == 1)
        {
            mMaster.SetActive(false);
            mFighting.SetActive(true);

            if (mSign != null)
            {
                mSign.gameObject.SetActive(false);
            }
        }
        else
        {
            mMaster.SetActive(true);
            mFighting.SetActive(false);
            mPattern.Data = value.pattern;
            mName.text = value.family_name;

            if (value.pattern == string.Empty && value.family_name == string.Empty)
            {
                mPattern.gameObject.SetActive(false);
                mName.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                mPattern.gameObject.SetActive(true);
                mName.transform.parent.gameObject.SetActive(true);
            }

            if (mSign != null)
            {
                mSign.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks Sign up itself rather than using mSign, so it works before Start has run. 0 hides the
    /// sign, 1 shows 報名, and any other value shows 已報名.
    /// </summary>
    public void SetSignStatus(int value)
    {
        Transform sign = transform.Find("Sign");
        if (sign != null)
        {
            sign.gameObject.SetActive(value != 0);
            UILabel label = UnityHelper.GetLabel(sign, "Label");
            label.text = value == 1 ? "報名" : "已報名";
        }
    }
}
