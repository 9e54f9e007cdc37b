/*
 * Runs a quantity-and-cost popup for buying an item, kept as one static instance. Show loads the
 * prefab once, registers it with PopupManager, then sets the handler and title and assigns Data.
 * CommitData writes the title and, when the data is a SundriesShopItemValue, the unit gold times
 * the typed quantity. The plus and minus buttons and typed input all change the quantity held in
 * mInput, and each path ends in ChangeGoldNum. ChangeGoldNum checks the cost against the user's
 * gold and stores the quantity in the item's changeNum. Yes hands the data to the close handler
 * before closing; No and the close button only close.
 */
using UnityEngine;

public class BuyWinPopup : UIScriptBehaviour
{
	private static BuyWinPopup mInstance = null;

	private UIButton mCloseBtn;

	private UISprite mCanvas;

	private UILabel mCenterLabel;

	private UIInput mInput;

	private UIButton mMinusBtn;

	private UIButton mAddBtn;

	private UIButton mMinusTenBtn;

	private UIButton mAddTenBtn;

	private UILabel mGoldNum;

	private UIButton mYesBtn;

	private UIButton mNoBtn;

	private UILabel mInfoLabel;

	private UILabel mTitle;

	/// <summary>
	/// When set, Update clears it and runs CommitData once on the next frame.
	/// </summary>
	private bool mInvalidData = false;

	public TypeEventHandler eventHandler;
	
	private string mTitleValue;

	private EventHandler mCloseHandler;
	
	protected override void Start()
	{
		mCloseBtn = UnityHelper.GetButton(transform,"CloseBtn");
		mCanvas = UnityHelper.GetSprite(transform,"Canvas");
		mCenterLabel = UnityHelper.GetLabel(mCanvas.gameObject.transform,"CenterLabel");
		Transform changeMenu = UnityHelper.Get<Transform>(mCanvas.gameObject.transform,"InputMenu");
		mInput = UnityHelper.Get<UIInput>(changeMenu,"Input");
		// The quantity starts at 1, so the first commit shows the price of one unit.
		mInput.value = "1";
		mMinusBtn = UnityHelper.GetButton(changeMenu,"MinusBtn");
		mAddBtn = UnityHelper.GetButton(changeMenu,"AddBtn");
		mMinusTenBtn = UnityHelper.GetButton(changeMenu,"MinusTenBtn");
		mAddTenBtn = UnityHelper.GetButton(changeMenu,"AddTenBtn");
		mGoldNum = UnityHelper.GetLabel(mCanvas.gameObject.transform,"GoldNum");
		mYesBtn = UnityHelper.GetButton(transform,"YesBtn");
		mNoBtn = UnityHelper.GetButton(transform,"NoBtn");
		mInfoLabel = UnityHelper.GetLabel(mCanvas.gameObject.transform,"InfoLabel");
		mInfoLabel.text = string.Empty;
		mInfoLabel.gameObject.SetActive(false);
		mTitle = UnityHelper.GetLabel(transform,"Title/Label");

		EventDelegate.Add(mCloseBtn.onClick, OnClose);
		EventDelegate.Add(mMinusBtn.onClick, OnMinus);
		EventDelegate.Add(mAddBtn.onClick, OnAdd);
		EventDelegate.Add(mMinusTenBtn.onClick, OnMinusTen);
		EventDelegate.Add(mAddTenBtn.onClick, OnAddTen);
		EventDelegate.Add(mYesBtn.onClick, OnYes);
		EventDelegate.Add(mNoBtn.onClick, OnNo);
		EventDelegate.Add(mInput.onChange, OnInput);
		base.Start();
	}

	void Update()
	{
		if(mInvalidData)
		{
			mInvalidData = false;
			CommitData();
		}
	}

	protected override void CommitData()
	{
		if(mData!=null)
		{	
			mTitle.text = mTitleValue;
			SundriesShopItemValue item = mData as SundriesShopItemValue;
			if(item!=null)
			{
				mCenterLabel.text = "折扣商品";
				// Price times quantity, e.g. gold 30 and input "3" give "90". int.Parse throws if
				// the input text is not a whole number.
				mGoldNum.text = (item.gold*int.Parse(mInput.value)).ToString();
			}
		}
	}

	public void Close()
	{
		mCloseHandler = null;
		mData=null;
		mInstance=null;
		PopupManager.RemovePopup(gameObject);
	}

	private void OnMinus()
	{
		// Steps down by one without going below zero: 1 becomes 0, and 0 stays 0.
		if(int.Parse(mInput.value)>0)
		{
			mInput.value = (int.Parse(mInput.value)-1).ToString();
		}
		else
		{
			mInput.value = 0.ToString();
		}
		ChangeGoldNum();
	}
	
	private void OnAdd()
	{
		// There is no upper limit here; ChangeGoldNum may cut the value back once the cost passes
		// the user's gold.
		mInput.value = (int.Parse(mInput.value)+1).ToString();
		ChangeGoldNum();
	}
	
	private void OnMinusTen()
	{
		// Ten is taken off only when the result stays above zero, otherwise the quantity becomes
		// 0: 15 becomes 5, but 10 and 7 both become 0.
		if(int.Parse(mInput.value)-10>0)
		{
			mInput.value = (int.Parse(mInput.value)-10).ToString();
		}
		else
		{
			mInput.value = 0.ToString();
		}
		ChangeGoldNum();
	}
	
	private void OnAddTen()
	{
		mInput.value = (int.Parse(mInput.value)+10).ToString();
		ChangeGoldNum();
	}
	
	private void OnYes()
	{
		AudioManager.PlayButtonSound();
		if(mCloseHandler!=null)
		{
			mCloseHandler(mData);
		}
		OnClose();
	}
	
	private void OnNo()
	{
		AudioManager.PlayButtonSound();
		OnClose();
	}

	private void OnInput()
	{
		// Text that does not parse reads as 0, and negative values become 0. A shop item with hnum
		// above 0 is capped at hnum, and one with hnum 0 is left uncapped. Any other data is
		// capped at 99.
		int num = 0;
		int.TryParse(mInput.value, out num);
		num = Mathf.Max(num, 0);
		SundriesShopItemValue value = mData as SundriesShopItemValue;
		if(value!=null)
		{
			if(value.hnum>0)
			{
				num = Mathf.Min(num,value.hnum);
				mInput.value = num.ToString();
			}
			else
			{
				mInput.value = num.ToString();
			}
		}
		else
		{
			num = Mathf.Min(num, 99);
			mInput.value = num.ToString();
		}
		ChangeGoldNum();
	}
	
	private void ChangeGoldNum()
	{
		int num = 0;
		SundriesShopItemValue item = mData as SundriesShopItemValue;
		if(item!=null)
		{
			// Adds item.gold once per unit, from hnum up to hnum plus the quantity. Once the
			// running total exceeds the user's gold, the input is set to the number of units
			// counted before that one. The loop bound rereads mInput.value, so lowering it ends
			// the loop. Example: unit gold 30, user gold 70, hnum 0, quantity 3 gives totals 30
			// and 60, then 90 > 70 at i = 2, so the input becomes "2" and the loop stops.
			for(int i = item.hnum;i<int.Parse(mInput.value)+item.hnum;i++)
			{
				num+=item.gold;
				if(num > GlobalModel.GetUser().gold)
				{
					mInput.value = (i-item.hnum).ToString();
				}
				
			}
			// This first shows the looped total, which can include the unit that went over (90 in
			// the example above).
			mGoldNum.text = num.ToString();
			// changeNum is written on the data object itself, so the handler called on Yes can
			// read the chosen quantity from it.
			item.changeNum = int.Parse(mInput.value);
			// If the capped quantity costs less than the user's gold, the label is replaced with
			// that cost; in the example it goes from 90 to 60.
			if(item.gold*int.Parse(mInput.value)<GlobalModel.GetUser().gold)
			{
				mGoldNum.text = (item.gold*int.Parse(mInput.value)).ToString();	
			}
		}
	}

	public static void Show(object data , string title = "", EventHandler closeHandler = null)
	{
		if(mInstance == null)
		{
			GameObject tmp = AssetManager.LoadAtControls("BuyWinPopup");
			GameObject newPopup = GameObject.Instantiate(tmp) as GameObject;
			mInstance=newPopup.GetComponent<BuyWinPopup>();
			mInstance.Open();
		}
		// A repeat Show reuses the open popup and replaces its handler and title.
		mInstance.CloseHandler = closeHandler;
		mInstance.mTitleValue = title;
		mInstance.Data = data;
	}
	
	public void Open()
	{
		PopupManager.AddPopup(gameObject, true, true);
	}

	private void OnClose()
	{
		// Works through the static instance; after Close has cleared it, further calls do nothing.
		if(mInstance!=null)
			mInstance.Close();
	}

	public EventHandler CloseHandler
	{
		set{ mCloseHandler = value; }
	}
}
