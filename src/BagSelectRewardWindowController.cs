/*
 * Lists the rewards a selectable item can grant and uses the item with the one the player ticks.
 * Setting Data invalidates the view. CommitData splits the item's preview text on '|' into one
 * entry per reward, hands the entries to the tiled list and sizes the window. Rows report ticks
 * through OnChange, which unticks the other entries. OnConfirm sends the chosen entry's index to
 * the bag model, and confirming or cancelling destroys the window.
 */
using UnityEngine;

public class BagSelectRewardWindowController : UIAutoCommitBehaviour {
	
	protected override void Start(){
		InitView ();
		InitEvent ();
		base.Start ();
	}
	
	/// <summary>
	/// Must run before InitEvent, which wires click handlers onto the buttons looked up here.
	/// </summary>
	private void InitView(){
		mConfirm = UnityHelper.GetButton (transform, "Background/Confirm");
		mCancel = UnityHelper.GetButton (transform, "Background/Cancel");
		mBackground = UnityHelper.GetSprite (transform, "Background");
		UIPanel panel = UnityHelper.Get<UIPanel> (transform, "Background/ScrollView");
		mListContent = UnityHelper.Get<UIListLayoutTiled> (panel, "ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule ("BagSelectRewardItemRenderer", "Bag");
		mListContent.EventHandler = OnChange;
	}
	
	private void InitEvent(){
		mModel = ModelManager.GetModel<BagModel> ();
		listCollection = new ListCollection ();
		EventDelegate.Add (mConfirm.onClick, OnConfirm);
		EventDelegate.Add (mCancel.onClick, OnCancel);
	}
	
	private DirectValue mData;
	private UIButton mConfirm;
	private UIButton mCancel;
	private UISprite mBackground;
	private BagModel mModel;
	private BagSelectRewardItemValue mSelectedReward;
	private UIListLayoutTiled mListContent;
	private ListCollection listCollection;
	protected override void CommitData(){
		if (mData != null) {
			XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(mData.item_id);
			// A preview of "a|b|c" gives three entries with inkey 0, 1 and 2; inkey is the index
			// later passed to DoUseDirect.
			string[] arr = xml.preview.Split('|');
			listCollection.Clear();
			for(int i = 0; i < arr.Length; i++){
				BagSelectRewardItemValue value = new BagSelectRewardItemValue();
				value.reward	= arr[i];
				value.isSelected= false;
				value.inkey		= i;
				listCollection.Add(value);
			}
			mListContent.DataProvider = listCollection;
			
			// Up to four entries fit the short background; five or more switch to the taller one
			// and move both buttons further down.
			if (arr.Length <= 4){
				mBackground.height = (int)356;
				mBackground.transform.localPosition = new Vector3(-2f, 200f, 0f);
				mCancel.gameObject.transform.localPosition = new Vector3(-150f, -300f, 0f);
				mConfirm.gameObject.transform.localPosition = new Vector3(150f, -300f, 0f);
			}else{
				mBackground.height = (int)550;
				mBackground.transform.localPosition = new Vector3(-2f, 265f, 0f);
				mCancel.gameObject.transform.localPosition = new Vector3(-150f, -486f, 0f);
			    mConfirm.gameObject.transform.localPosition = new Vector3(150f, -486, 0f);	
			}
		}
	}
	
	private void OnChange(string type, object data){
		if (type == "SelectReward") {
			BagSelectRewardItemValue value = data as BagSelectRewardItemValue;
			if (value == null) {
				return;
			}
			// Unticking is ignored, so mSelectedReward keeps pointing at the unticked entry and
			// OnConfirm then refuses because its isSelected is false.
			if (value.isSelected == false) {
				return;
			}
			for(int i = 0; i < listCollection.Count; i++){
				BagSelectRewardItemValue v = listCollection[i] as BagSelectRewardItemValue;
				// Entries are matched by reward text, not inkey: if two entries share the same
				// text, both end up ticked and the later one becomes the choice.
				if(value.reward == v.reward){
				    v.isSelected = true;
					if(mSelectedReward == null){
						mSelectedReward = new BagSelectRewardItemValue();
					}
					mSelectedReward = v;
				}else{
					v.isSelected = false;
				}						
			    listCollection.UpdateItem(v);
			}
		}
	}
	
	private void OnConfirm(){
		if (mSelectedReward == null) {
			LabelAlert.Show("請先選擇一樣獎勵",null);
			return;
		}
		if (mSelectedReward.isSelected) {
			mModel.DoUseDirect(mData.etid, 1, mSelectedReward.inkey);
			OnClose();
		}else{
			LabelAlert.Show("請先選擇一樣獎勵",null);
			return;
		}
	}
	
	private void OnCancel(){
		OnClose();
	}
	
	private void OnClose(){
		mSelectedReward = null;
		listCollection.Clear();
		Destroy (this.gameObject);
	}
	
	public DirectValue Data{ set{ mData = value; InvalidNow (); } }

}
