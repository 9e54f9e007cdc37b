/*
 * Popup listing the boss battle damage ranking. Start sizes and places the background,
 * description, list panel and title around Config.RealHeight. CommitData copies the assigned
 * List<BossBattleTopListVO> into a ListCollection, which a UIListContent shows using
 * BossDangerItemRenderer rows. Clicking a row's formation button opens CheckFormationPopup for
 * that player and closes this popup.
 */
using UnityEngine;
using System.Collections.Generic;
public class DangerPopupController : UIAutoCommitBehaviour 
{
	public UISprite background;
	public UISprite bg;
	public Transform top;
	protected UILabel mLblDesc;
	public UIPanel pnlDanger;
	private UIListContent mDangerContent;
    private ListCollection mDangerCollection;
	public UIButton btnClose;
	private List<BossBattleTopListVO> mData;
	
	protected override void Start ()
	{
		int image_height = 734;
		background.height = (int)Config.RealHeight;
		background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0f);
		bg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0f);
		top.localPosition = new Vector3(0, -Config.RealHeight / 2f + bg.height / 2 + 20f, 0);
		
		mDangerCollection = new ListCollection();
		mDangerContent = pnlDanger.GetComponentInChildren<UIListContent>();
		mDangerContent.itemSize = 158;
		mDangerContent.ItemRenderer = AssetManager.LoadAtModule("BossDangerItemRenderer", "BossBattle");
		mDangerContent.eventHandler = OnClickItem;
		
		mLblDesc = UnityHelper.GetLabel(transform, "LabelDesc");
		mLblDesc.text = "造成傷害總量前十的玩家可獲得高額的聲望獎勵另外最終擊殺Boss的玩家會獲得一份神祕大獎！";
		mLblDesc.MakePixelPerfect();
		mLblDesc.transform.localPosition = new Vector3(0, top.localPosition.y - 80f);
		
		// The clip height is what remains of the 734 image after the description, 66 and 25; e.g.
		// a 40-high description gives 603, and y = -301.5 makes the region hang down from the
		// panel's origin.
		Vector4 region = pnlDanger.baseClipRegion;
		region.w = image_height - mLblDesc.height - 66 - 25;
		region.y = -region.w / 2f;
		pnlDanger.baseClipRegion = region;
		
		pnlDanger.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f + bg.height / 2 - 66f - mLblDesc.height - 6f, 0);
		
		UISprite title = UnityHelper.GetSprite(transform, "Sprite");
		// The title sprite is sized 10 taller than the list's clip region.
		title.height = (int)region.w + 10;
		title.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f + bg.height / 2 - 66f - mLblDesc.height, 0f);
		
		EventDelegate.Add(btnClose.onClick, OnClickClose);
		
		base.Start();
	}
	
	private void OnClickItem(string type, object data)
	{
		if(type == "clickItem")
		{
			BossBattleTopListVO vo = data as BossBattleTopListVO;
			
			CheckFormationPopup.Show(vo.user_id);	
			gameObject.SetActive(false);
		}
	}
	
	private void OnClickClose()
	{
		AudioManager.PlayButtonSound();
		gameObject.SetActive(false);
	}
	
	public object Data
    {
        // Any value other than that list type leaves mData null, and CommitData then leaves the
        // list unchanged.
        set { mData = value as List<BossBattleTopListVO>; }
    }
	
	protected override void CommitData ()
	{
		if(mData != null)
		{
			// Cleared and refilled so the list shows only the latest ranking.
			mDangerCollection.Clear();
			foreach(BossBattleTopListVO vo in mData)
			{
				mDangerCollection.Add(vo);	
			}
			mDangerContent.DataProvider = mDangerCollection;
		}
	}	
}
