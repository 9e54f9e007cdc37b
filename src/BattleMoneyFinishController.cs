/// <summary>
/// Shows the damage dealt and the silver earned from a BattleRewardValue, and sends "FinishConfirm"
/// with the same data to eventHandler when Confirm is clicked; both labels and the button are bound
/// in Start before base.Start runs.
/// </summary>
public class BattleMoneyFinishController : UIItemRenderer {
    private UILabel mDamageValue;
    private UILabel mRewardValue;
    protected override void Start() {
        mDamageValue = UnityHelper.GetLabel(transform, "Damage/Value");
        mRewardValue = UnityHelper.GetLabel(transform, "Reward/Value");
        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
        EventDelegate.Add(confirm.onClick, OnClickConfirm);
        base.Start();
    }
    protected override void CommitData() {
        BattleRewardValue item = mData as BattleRewardValue;
        if (item != null) {
            mDamageValue.text = item.damage.ToString();
            mRewardValue.text = item.silver.ToString();
        }
    }
    private void OnClickConfirm() {
        if (eventHandler != null) {
            eventHandler("FinishConfirm", mData);
        }
    }
}
