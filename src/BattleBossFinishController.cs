/// <summary>
/// Shows the result of a boss fight: damage dealt, prestige gained and silver equal to damage
/// divided by 100 with integer division, so 2550 damage shows 25 silver. Data that is not a
/// BattleRewardValue leaves the labels unchanged. Confirm raises "FinishConfirm" with the data to
/// the event handler.
/// </summary>
public class BattleBossFinishController : UIItemRenderer
{    
    private UILabel mDamageValue;
    private UILabel mPrestigeValue;
    private UILabel mSilverValue;

    protected override void Start()
    {
        mDamageValue = UnityHelper.GetLabel(transform, "Damage/Value");
        mPrestigeValue = UnityHelper.GetLabel(transform, "Reward/Prestige");
        mSilverValue = UnityHelper.GetLabel(transform, "Reward/Silver");

        UIButton btnConfirm = UnityHelper.GetButton(transform, "Confirm");
        EventDelegate.Add(btnConfirm.onClick, OnClickConfirm);

        base.Start();
    }

    protected override void CommitData()
    {
        BattleRewardValue value = mData as BattleRewardValue;
        if (value != null)
        {
            mDamageValue.text = value.damage.ToString();
            mPrestigeValue.text = value.prestige.ToString();
            mSilverValue.text = (value.damage/100).ToString();
        }
    }

    private void OnClickConfirm()
    {
        if (eventHandler != null)
        {
            eventHandler("FinishConfirm", mData);
        }
    }


}
