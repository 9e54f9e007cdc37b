/*
 * Popup that previews the rewards for each boss. Start finds the views, shrinks the scroll panel's
 * clip region and loads the row renderer. CommitData then fills the list from the listBoss entries
 * of a DragonBossBattleVO.
 */
using UnityEngine;

public class DragonBossBattleReward : UIScriptBehaviour
{
	private UILabel mTittle;

	private UIButton mBtnClose;

	private UIPanel mPnlReward;
	private UIListContent mListContent;
	private ListCollection mListCollection;

	protected override void Start()
	{
		InitView(transform);

		mTittle.text = "獎勵預覽";
		mTittle.MakePixelPerfect();

		Vector4 v = mPnlReward.baseClipRegion;
		// The clip height becomes the panel height minus 50, and its centre moves half that
		// distance below the origin. A 600-high panel therefore clips 550 units, from y 0 down to
		// -550, and the panel itself shifts down 50.
		v.w = mPnlReward.height - 50;
		v.y = -v.w / 2;
		mPnlReward.baseClipRegion = v;
		mPnlReward.transform.localPosition = new Vector3(0, mPnlReward.transform.localPosition.y - 50, 0);

		mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("NewDragonBossBattleRewardItemRenderer", "NewDragonBossBattle");
		mListCollection = new ListCollection();
		base.Start();
	}

	protected void InitView(Transform go)
	{
		mTittle = UnityHelper.GetLabel(go, "Popup/Tittle/Label");
		mTittle.text = string.Empty;

		UISprite bg = UnityHelper.GetSprite(go, "Background");
		bg.height = (int)Config.RealHeight;
		mBtnClose = UnityHelper.Get<UIButton>(go, "Popup/BtnPanel/CloseBtn");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);

		mPnlReward = UnityHelper.Get<UIPanel>(go,"Popup/ScrollView");
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			DragonBossBattleVO value = (DragonBossBattleVO)mData;
			// The collection is reused, so it is cleared before refilling and then reassigned to
			// refresh the list.
			mListCollection.Clear();
			for (int i = 0; i < value.listBoss.Count; i ++)
			{
				mListCollection.Add(value.listBoss[i]);
			}

			mListContent.DataProvider = mListCollection;
		}
	}
}
