/*
 * Drives the lower half of the ghost catch screen: five choosable slots, remaining daily tries,
 * costs, owned count, a progress bar and a reward red dot. Clicks are passed back to the owner
 * through three delegates. Awake creates the renderer list. Start looks up child widgets, wires
 * the one-key and reset buttons and builds five placeholder slots. UpdateGhostChoose refreshes the
 * labels and copies incoming choose entries into the slots whose pos matches. Start copies the
 * current delegate values into the button listeners, so the owner must assign onClickOneKey and
 * onClickResetCatch before this Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostChooseController:MonoBehaviour
{
    public UILabel todayTimes;
    public UILabel refreshCost;
	public UIGrid grid;
	public UIEventListener.VoidDelegate onClickGhost;
	public UIEventListener.VoidDelegate onClickResetCatch;
	public UIEventListener.VoidDelegate onClickOneKey;
	/// <summary>
	/// One renderer per slot, in pos order 1 to 5. The list is created in Awake so it exists before
	/// Start fills it.
	/// </summary>
	private List<UIGhostChooseItemRenderer> mGhostChoose;
	private UIProgressBar mProgressBar;
	private UILabel mProgressLabel;
	private UILabel mOwnTicket;
	private UISprite mRedDot;

	private UIButton mOneKeyCatch;
	private UIButton mResetCatchTime;
	private UILabel mOneKeyCost;
	private UIAddSpriteAtLabel mAddSprite;
	UserValue user;
	
	protected void Start()
	{
		this.mProgressBar = UnityHelper.Get<UIProgressBar>(transform,"Ghost/ProgressBar");
		this.mProgressLabel = UnityHelper.GetLabel(transform,"Ghost/Label");
		this.mOwnTicket = UnityHelper.GetLabel(transform,"BottomInfo/OwnTicket"); 
		this.mRedDot = UnityHelper.GetSprite(transform,"BottomInfo/Reward/RedDot");
		this.mOneKeyCatch = UnityHelper.GetButton(transform,"Ghost/OneKeyCatch");
		this.mResetCatchTime = UnityHelper.GetButton(transform,"Ghost/ResetCatchTime");
		this.mOneKeyCost = UnityHelper.GetLabel (transform, "Ghost/OneKeyCost");
		this.mAddSprite = mOneKeyCost.GetComponent<UIAddSpriteAtLabel> ();
			

		// The delegate value is copied at this moment, so a later assignment to onClickOneKey or
		// onClickResetCatch does not reach the buttons.
		UIEventListener.Get(mOneKeyCatch.gameObject).onClick = this.onClickOneKey;
		UIEventListener.Get(mResetCatchTime.gameObject).onClick = this.onClickResetCatch;
		user = GlobalModel.GetUser();

		CreateGhostChoose();
	}
	
	protected void Update()
	{
	}
	
	private void Awake()
	{
		mGhostChoose = new List<UIGhostChooseItemRenderer>();
	}

	private void CreateGhostChoose()
	{
		// The slot prefab is loaded once and instantiated five times. Each copy starts with pos 1
		// to 5 and targetid 0, so UpdateGhostChoose can later match server entries by pos.
		GameObject GhostChooseItemRenderer = AssetManager.LoadAtModule("GhostChooseItemRenderer","Ghost");
		
		for(int i = 0; i < 5; ++i)
		{
			GameObject go = Instantiate(GhostChooseItemRenderer) as GameObject;
			go.transform.parent = grid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			GhostChooseValue value = new GhostChooseValue();
			value.pos = i + 1;
			value.targetid = 0;
			UIGhostChooseItemRenderer itemRenderer = go.GetComponent<UIGhostChooseItemRenderer>();
			itemRenderer.Data = value;
			mGhostChoose.Add(itemRenderer);
			// All slots share one click delegate, and the handler tells them apart by the clicked
			// GameObject.
			UIEventListener.Get(go).onClick = this.onClickGhost;
		}
		grid.repositionNow = true;
	}

	public void UpdateGhostChoose(object obj)
	{
		GhostListValue value  = (GhostListValue)obj;
        // The config is keyed by proc_target + 1, e.g. proc_target 2 reads key 3. When there is no
        // entry, the cost label keeps its previous text.
        XmlGhostSp xmlGhostSp = XmlModel.Get<XmlGhostSp>(value.proc_target+1);
        if (xmlGhostSp!=null)
        {
            mOneKeyCost.text = "{daoju_05}   "+xmlGhostSp.oneclick_cost;
            mAddSprite.Refresh();
        }

        // The reset button appears only once cur has reached max, e.g. cur 3 of max 3 shows it and
        // cur 2 hides it.
        if (value.cur < value.max)
        {
			mResetCatchTime.gameObject.SetActive(false);
		}else{
			mResetCatchTime.gameObject.SetActive(true);
		}
        
        // Shows the remaining count over max, e.g. max 5 and cur 2 give 3/5.
        todayTimes.text = "今日捉賊次數：[00FF00]" + (value.max-value.cur) + "/" + value.max + "[-]";
		// With no tries left, the user's ext_icon flag at index 8 is cleared.
		if(value.max-value.cur == 0)
		{
			user.ext_icon[8] = 0;
		}
		// The first number is 0 when gold is 0 and 1 otherwise, followed by the gold amount.
		if(value.gold == 0){
			refreshCost.text = "消耗: [ffff00]  0個或   " + value.gold + "[-]";
		}else{
			refreshCost.text = "消耗: [ffff00]  1個或   " + value.gold + "[-]";
		}
		
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		// Count of direct entry 12084, or 0 when the global model has no such entry.
		DirectValue direct = model.GetDirectByID(12084);
		if (direct != null)
		{
			mOwnTicket.text = "擁有捕捉令:    " + direct.num + "個";
		}else{
			mOwnTicket.text = "擁有捕捉令:    0個";
		}
		
		SetProgress (value.num);
		// Each slot takes the choose entry with the same pos. Slots with no match keep their old
		// data.
		for(int i=0;i<mGhostChoose.Count;i++){
			for(int j=0;j<value.choose.Count;j++){
				GhostChooseValue newValue = (GhostChooseValue)mGhostChoose[i].Data;
				if(value.choose[j].pos == newValue.pos){
					mGhostChoose[i].Data = value.choose[j];
				}
			}
		}

	}

	/// <summary>
	/// 設置進度條以及進度文字
	/// </summary>
	private void SetProgress(int ratio)
	{
		// Progress is out of 141, e.g. 47 gives a bar value of about 0.333 and the text 47/141.
		mProgressBar.value = ratio / 141f;
		mProgressLabel.text = ratio.ToString() + "/141";
		
	}

	/// <summary>
	/// 設置獎勵按鈕的紅點是否顯示
	/// </summary>
	public void SetRedDot(bool status)
	{
		mRedDot.gameObject.SetActive(status);
	}

}
