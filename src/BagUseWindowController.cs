/*
 * Asks how many of a bag item to use, then either uses them or hands the count back to a caller.
 * Show builds the window once and reuses that single instance, opening it as a popup and replacing
 * its Data and close handler. CommitData fills the labels and sets the upper limit mMax. Typing
 * and the step buttons edit the input, and OnChange clamps it to that limit.
 */
using UnityEngine;

public class BagUseWindowController : UIAutoCommitBehaviour {

	protected override void Start ()
	{
		mModel		= ModelManager.GetModel<BagModel>();
		
		mNumber 	= UnityHelper.GetLabel(transform, "Form/Number");
		mName 		= UnityHelper.GetLabel(transform, "Form/Name");
		mInput		= UnityHelper.Get<UIInput>(transform, "Form/Input");
		UIButton btnReduce 		= UnityHelper.GetButton(transform, "Form/Reduce");
		UIButton btnReduce10 	= UnityHelper.GetButton(transform, "Form/Reduce10");
		UIButton btnIncrease 	= UnityHelper.GetButton(transform, "Form/Increase");
		UIButton btnIncrease10 	= UnityHelper.GetButton(transform, "Form/Increase10");
		UIButton btnConfirm 	= UnityHelper.GetButton(transform, "Confirm");
		UIButton btnCancel		= UnityHelper.GetButton(transform, "Cancel");
		UIButton btnClose		= UnityHelper.GetButton(transform, "Close");

		EventDelegate.Add(mInput.onChange,		OnChange);
		EventDelegate.Add(btnReduce.onClick, 	OnReduce);
		EventDelegate.Add(btnReduce10.onClick,	OnReduce10);
		EventDelegate.Add(btnIncrease.onClick,	OnIncrease);
		EventDelegate.Add(btnIncrease10.onClick,OnIncrease10);
		EventDelegate.Add(btnConfirm.onClick,	OnConfirm);
		EventDelegate.Add(btnCancel.onClick,	OnCancel);
		EventDelegate.Add(btnClose.onClick,		OnClose);

		base.Start ();
	}
	
	protected override void CommitData ()
	{
		if (mData != null) {
			// 普通道具的类型
			if (mData is DirectValue) {
				DirectValue data = (DirectValue)mData;
				XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(data.item_id);
				mNumber.text 	= "共擁有 [ffff00]"+data.num+"[-] 個";
				mName.text		= xml.name;
				mInput.value	= "1";
				// The count is capped at ten and, when the item needs another item, also at how
				// many of that one are held: owning 25 with 3 of the needed item gives mMax 3.
				mMax			= Mathf.Min(data.num, 10);
                if(xml.need_item != 0)
                {
                    GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
                    DirectValue need_item = globalModel.GetDirectByID(xml.need_item);
                    if (need_item != null)
                    {
                        mMax = Mathf.Min(need_item.num, mMax);
                    }
                }
			}
			if (mData is AwakeBagValue) { // 武将觉醒道具的类型
				AwakeBagValue data = (AwakeBagValue)mData;
				XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(data.item_id);
				mNumber.text 	= "共擁有 [ffff00]"+data.num+"[-] 個";
				mName.text		= xml.name;
				mInput.value	= "1";
				mMax			= Mathf.Min(data.num, 10);
			}
		}
	}
	
	/// <summary>
	/// Unparsable text leaves num at 0, and the result is clamped to 1..mMax, so "abc" becomes 1
	/// and "15" with mMax 10 becomes 10; because Max is applied last, the input shows 1 even when
	/// mMax is 0.
	/// </summary>
	private void OnChange(){
		int num = 0;
		int.TryParse(mInput.value, out num);
		mInput.value = Mathf.Max(Mathf.Min(num, mMax),1).ToString();
	}
	
	private void OnReduce(){
		int num = int.Parse(mInput.value);
		num--;
		mInput.value = num.ToString();
	}
	
	private void OnReduce10(){
		int num = int.Parse(mInput.value);
		num -= 10;
		mInput.value = num.ToString();
	}
	
	private void OnIncrease(){
		int num = int.Parse(mInput.value);
		num++;
		mInput.value = num.ToString();
	}
	
	private void OnIncrease10(){
		int num = int.Parse(mInput.value);
		num += 10;
		mInput.value = num.ToString();
	}
	
	/// <summary>
	/// With a close handler, the count and data go back in an ASObject under "num" and "data" and
	/// nothing is used here; this is the only path that acts on AwakeBagValue data.
	/// </summary>
	private void OnConfirm(){
		int num = int.Parse(mInput.value);
		if(mCloseHandler != null){ // 如果指定了关闭时的回调函数
			ASObject ret	= new ASObject();
			ret["num"]  	= num;
			ret["data"]		= mData;
			mCloseHandler(ret);
			Close ();
			return;
		}
		else{
			if (mData is DirectValue) {
				DirectValue data = (DirectValue)mData;
				// Uses the item by its etid with the chosen count; the third argument is 0 here,
				// where the reward window passes a reward index.
				mModel.DoUseDirect(data.etid, num, 0);
			}
		}
		OnClose();
	}
	
	private void OnCancel(){
		if(mCloseHandler != null){
			Close ();
		}
		else{
			OnClose();
		}
	}
	
	/// <summary>
	/// A window opened with a handler is removed from the popup stack; otherwise the instance is
	/// only deactivated and kept for the next Show.
	/// </summary>
	private void OnClose(){
		if(mCloseHandler != null){
			Close ();
		}
		else{
			gameObject.SetActive(false);
		}
	}
	
	public object Data{ set{ mData = value; InvalidNow (); } }
	private UILabel mNumber;
	private UILabel mName;
	
	private UIInput mInput;
	private int mMax;
	
	private object mData;
	
	private BagModel mModel;
	
	/*---------- 静态接口 ----------*/
	private static BagUseWindowController mInstance	= null;
	private EventHandler mCloseHandler;
	
	/// <summary>
	/// Only the first call builds the instance, swapping its module anchor for a full-width
	/// adjustor; later calls reuse it, so Data and CloseHandler are replaced each time.
	/// </summary>
	public static BagUseWindowController Show(object data, EventHandler closeHandler = null){
		if(mInstance == null){
			GameObject rPrefab	= AssetManager.LoadAtModule("BagUseWindow", "Bag");
			GameObject instance = GameObject.Instantiate(rPrefab) as GameObject;
			Destroy(instance.GetComponent<UIModuleAnchor>());
			instance.AddComponent<UIFullWidthAdjustor>();
			mInstance			= instance.GetComponent<BagUseWindowController>();
		}
		mInstance.Open();
		mInstance.Data			= data;
		mInstance.CloseHandler	= closeHandler;
		return mInstance;
	}
	public void Open(){
		PopupManager.AddPopup(this.gameObject, false, false);
	}
	public void Close(){
		PopupManager.RemovePopup(this.gameObject);
	}
	public EventHandler CloseHandler{ set{ mCloseHandler = value; } }
}
