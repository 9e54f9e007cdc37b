/*
 * Shows both players' nicknames and abilities. Each side's flag is shown only when that side's
 * name equals firstName, so equal names can show both flags and a name matching neither side shows
 * none.
 */
using UnityEngine;

public class BattleUserController : UIAutoCommitBehaviour {
    private UILabel mLeftNickname;
    private UILabel mLeftAbility;
    private GameObject mLeftFlag;
    private UILabel mRightNickname;
    private UILabel mRightAbility;
    private GameObject mRightFlag;
    private BattleRewardValue mData;
    protected override void Start() {
        mLeftNickname = UnityHelper.GetLabel(transform, "Left/Nickname");
        mLeftAbility = UnityHelper.GetLabel(transform, "Left/Ability");
        mLeftFlag = UnityHelper.GetObject(transform, "Left/Sprite");
        mRightNickname = UnityHelper.GetLabel(transform, "Right/Nickname");
        mRightAbility = UnityHelper.GetLabel(transform, "Right/Ability");
        mRightFlag = UnityHelper.GetObject(transform, "Right/Sprite");
        base.Start();
    }
    protected override void CommitData() {
        if (mData != null) {
            mLeftNickname.text = mData.leftName;
            mLeftAbility.text = mData.leftAbility.ToString();
            mLeftFlag.SetActive(mData.leftName == mData.firstName);
            mRightNickname.text = mData.rightName;
            mRightAbility.text = mData.rightAbility.ToString();
            mRightFlag.SetActive(mData.rightName == mData.firstName);
        }
    }
    public BattleRewardValue Data {
        set {
            mData = value;
            InvalidNow();
        }
    }
}
