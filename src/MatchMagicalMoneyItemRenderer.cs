/*
 * Shows one cheer option from a MagicBattleSupport: the stake, the bonus text and a selection
 * marker. A click forwards "checkSelect" and the data to eventHandler.
 */
using UnityEngine;

/// <summary>
/// 钻石竞技(比武大会)助威元素渲染器
/// </summary>
public class MatchMagicalMoneyItemRenderer : UIItemRenderer
{
    private UILabel mLabelMoney;
    private UILabel mLabelBack;
    private UISprite mImgSelect;

    protected override void Start()
    {
        Transform bet = this.Get<Transform>("Bet");
        mLabelMoney = bet.Get<UILabel>("LabelMoney");
        mLabelBack = this.Get<UILabel>("LabelBack");
        mImgSelect = this.Get<UISprite>("ImgSelect");
        UIEventListener.Get(gameObject).onClick = OnChickSelect;
        base.Start();
    }

    private void OnChickSelect(GameObject go)
    {
        eventHandler("checkSelect", mData);
    }

    #region 刷新数据
    protected override void CommitData()
    {
        var info = (MagicBattleSupport)mData;
        mLabelMoney.text = info.num.ToString();
        mLabelMoney.MakePixelPerfect();
        // The bonus number is followed by a fixed text suffix.
        mLabelBack.text = info.bonus + "金判分紅";
        mLabelBack.MakePixelPerfect();
        // Only a select of exactly 1 shows the marker; every other value hides it.
        if (info.select == 1)
        {
            mImgSelect.gameObject.SetActive(true);
        }
        else
        {
            mImgSelect.gameObject.SetActive(false);
        }
    }
    #endregion
}
