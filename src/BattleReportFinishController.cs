/*
 * Shows a fight report with both sides' names and abilities and a win or loss mark beside each.
 * The result is read from the left side: Victory gives left the win character in orange and right
 * the loss character in black. Confirm sends "FinishConfirm" with the data to eventHandler.
 */
using UnityEngine;

public class BattleReportFinishController : UIItemRenderer {
    private UILabel mLeftName;
    private UILabel mRightName;
    private UILabel mLeftAbility;
    private UILabel mRightAbility;
    private UILabel mLeftResult;
    private UILabel mRightResult;
    protected override void Start() {
        mLeftName = UnityHelper.GetLabel(transform, "UserInfo/LeftName");
        mRightName = UnityHelper.GetLabel(transform, "UserInfo/RightName");
        mLeftAbility = UnityHelper.GetLabel(transform, "UserInfo/LeftAbility");
        mRightAbility = UnityHelper.GetLabel(transform, "UserInfo/RightAbility");
        mLeftResult = UnityHelper.GetLabel(transform, "UserInfo/LeftResult");
        mRightResult = UnityHelper.GetLabel(transform, "UserInfo/RightResult");
        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
        EventDelegate.Add(confirm.onClick, OnClickConfirm);
        base.Start();
    }
    protected override void CommitData() {
        BattleRewardValue value = mData as BattleRewardValue;
        if (value != null) {
            mLeftName.text = value.leftName;
            mRightName.text = value.rightName;
            mLeftAbility.text = value.leftAbility.ToString();
            mRightAbility.text = value.rightAbility.ToString();
            // Any result other than Victory, not only a defeat, gives the right side the win mark.
            if (value.result == BattleResult.Victory) {
                mLeftResult.text = "勝";
                mLeftResult.color = ColorConfig.Orange;
                mRightResult.text = "負";
                mRightResult.color = Color.black;
            } else {
                mLeftResult.text = "負";
                mLeftResult.color = Color.black;
                mRightResult.text = "勝";
                mRightResult.color = ColorConfig.Orange;
            }
        }
    }
    private void OnClickConfirm() {
        if (eventHandler != null) {
            eventHandler("FinishConfirm", mData);
        }
    }
}
