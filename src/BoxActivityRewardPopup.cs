/*
 * Shows the rewards from a box use as a grid in a popup that resizes to fit them. CommitData
 * converts each ResourceValue and drops null results. It then destroys the items from the previous
 * show, creates one GoodsItemRenderer per reward, sets the background height, and moves the title,
 * close and confirm controls by that height. Both buttons raise CLOSE_POPUP through onTrigger.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BoxActivityRewardPopup:UIScriptBehaviour{
	
	Transform mClose;
	
	Transform mConfirm;
	
	protected UILabel mTitle;
	
	UISprite mBackground;
	
	UIGrid mItemGrid;
	
	/// <summary>
	/// Item objects created by the last CommitData; the next CommitData destroys and clears them
	/// before adding new ones.
	/// </summary>
	List<GameObject> mGame;
	
	protected override void Start()
	{
		mClose = transform.Find("Popup/Close");
		
		mConfirm = transform.Find("Popup/Confirm");
		
		mTitle = UnityHelper.GetLabel(this.transform,"Popup/Title");
		
		mBackground = UnityHelper.GetSprite(this.transform,"Popup/Background");
		
		mItemGrid = UnityHelper.Get<UIGrid>(this.transform, "Popup/Reward");
		
		var b = mConfirm.GetComponent<UIButton>();
		
		EventDelegate.Add(b.onClick, OnConfirm);
		
		var b2 = mClose.GetComponent<UIButton>();
		
		// The close button uses the same handler, so it behaves exactly like confirm.
		EventDelegate.Add(b2.onClick, OnConfirm);
		
		mGame = new List<GameObject>();
		
		base.Start();
	}
	
	private void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		
		if (onTrigger != null) {
			onTrigger(BoxActivityEventType.CLOSE_POPUP, mData);
		}
	}
	
	protected override void CommitData()
	{
		if (mData != null) {
			
			var resources = (List<ResourceValue>)mData;
			
			var rewards = new ArrayList();
			
			for (int i = 0; i < resources.Count; i++) {
				
				var reward = resources[i].ToValueByBID();
				
				if (reward != null) {
					
					rewards.Add(reward);
				}
			}
			
			for (int j = 0; j < mGame.Count; j++) {
				
				Destroy(mGame[j].gameObject);
			}
			
			mGame.Clear();
			
			var itemTemplate = AssetManager.LoadAtControls("GoodsItemRenderer");
			
			for (int i = 0; i < rewards.Count; i++) {
				
				var item = Instantiate(itemTemplate) as GameObject;
				
				item.transform.parent = mItemGrid.transform;
				
				item.transform.localScale = Vector3.one;
				
				var itemScript = item.GetComponent<UIGoodsItemRenderer>();
				
				itemScript.Data = rewards[i];
				
				mGame.Add(item);
			}
			

			
			mItemGrid.repositionNow = true;
			
			mTitle.text = "恭喜您獲得如下獎勵：";
			
			// Layout assumes four per row: rows = (count - 1) / 4 + 1. For example, 5 rewards give
			// 2 rows and a height of 210 + 260 = 470. With no rewards, C# integer division
			// truncates -1 / 4 to 0, giving 1 row.
			int i1 = (rewards.Count-1) / 4 + 1;
			
			float h = 210 + i1 * 130f;
			
			mBackground.height = (int)h;
			
			var v1 = mTitle.transform.localPosition;
			
			// Positions are measured from the centre: the title goes 85 below the top edge, close
			// 55 below it, and confirm 55 above the bottom edge.
			v1.y = h/2 - 85f;
			
			mTitle.transform.localPosition = v1;
			
			v1 = mClose.localPosition;
			
			v1.y = h/2 - 55f;
			
			mClose.localPosition = v1;
			
			v1 = mConfirm.localPosition;
			
			v1.y = -h/2 + 55f;
			
			mConfirm.localPosition = v1;
		}
	}
}
