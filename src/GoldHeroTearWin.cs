/*
 * A pop-up offering a one-time or ten-time hero purchase for a ShopValue. Setting Data only stores
 * the value and raises a dirty flag. The next Update then runs CommitData, which fills the
 * guarantee text and both gold prices. Start runs before the first Update, so the labels already
 * exist even if Data was set before Start. Both buy buttons raise the same "Hero_tear" event
 * through eventHandler and differ only in the buy_proc count.
 */
using UnityEngine;

public class GoldHeroTearWin : MonoBehaviour {
	
	public TypeEventHandler eventHandler;
	
	private UIButton mCloseBtn;
	private UILabel mInfoLabel;
	private UIButton mOneBtn;
	private UIButton mTenBtn;
	private UILabel mOneGoldNum;
	private UILabel mTenGoldNum;
	
	/// <summary>
	/// Dirty flag. The Data setter sets it and Update clears it, so several sets within one frame
	/// lead to a single CommitData.
	/// </summary>
	private bool mInvalidData = false;
	private object mData;

	void Start () {
		
		mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
		mInfoLabel = UnityHelper.GetLabel(transform, "InfoLabel");
		mOneBtn = UnityHelper.GetButton(transform, "OneBtn");
		mOneGoldNum = UnityHelper.GetLabel(mOneBtn, "OneNum");
		mTenBtn = UnityHelper.GetButton(transform, "TenBtn");
		mTenGoldNum = UnityHelper.GetLabel(mTenBtn, "TemNum");
		
		EventDelegate.Add(mCloseBtn.onClick, OnClose);
		EventDelegate.Add(mOneBtn.onClick, OnOne);
		EventDelegate.Add(mTenBtn.onClick, OnTen);
	}
	
	void Update()
	{
		if(mInvalidData)
		{
			mInvalidData = false;
			CommitData();
		}
	}

	public object Data
	{
		set{
			mData = value;
			mInvalidData = true;
		}
	}
	
	
	private void CommitData()
	{
		if(mData != null)
		{
			ShopValue data = mData as ShopValue;
			// A next_count of 0 means this purchase itself carries the five-star guarantee. Any
			// other count is shown as the number of purchases still to go, e.g. 3 reads "after
			// buying 3 more times". Config.NewHeroShop only switches the verb between recruit (招募)
			// and buy (購買).
			if(0 != data.next_count)
			{
				if (!Config.NewHeroShop) {
					mInfoLabel.text = "[54ffff]再購買[-][00ff00]" + data.next_count + "[-][54ffff]次後，下次招募必得[-][FF9900]五星夥伴[-][54ffff]![-]";
				} else {
					mInfoLabel.text = "[54ffff]再購買[-][00ff00]" + data.next_count + "[-][54ffff]次後，下次購買必得[-][FF9900]五星夥伴[-][54ffff]![-]";
				}
			}
			else
			{
				if (!Config.NewHeroShop) {
					mInfoLabel.text = "[54ffff]本次招募必得[-][FF9900]五星夥伴[-]";
				} else {
					mInfoLabel.text = "[54ffff]本次購買必得[-][FF9900]五星夥伴[-]";
				}
			}
			mOneGoldNum.text = data.gold_cost.ToString();
			mTenGoldNum.text = data.gold_cost_ten.ToString();
		}
	}

	
	private void OnClose()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Requires Data to hold a ShopValue. The payload carries the shop id and buy_proc 1, and OnTen
	/// differs only by sending 10.
	/// </summary>
	private void OnOne()
	{
		ShopValue data = mData as ShopValue;
		ASObject aso = new ASObject();
		aso["shopid"] = data.shopid;
		aso["buy_proc"] = 1;
		eventHandler("Hero_tear", aso);
	}
	
	
	private void OnTen()
	{
		ShopValue data = mData as ShopValue;
		ASObject aso = new ASObject();
		aso["shopid"] = data.shopid;
		aso["buy_proc"] = 10;
		eventHandler("Hero_tear", aso);
	}
}
