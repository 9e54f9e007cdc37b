/*
 * Shows one reward tier in the reward tips list by reusing a level-gift row. Start builds that
 * row, removes its claim button, and widens and shifts its parts for this layout. CommitData
 * builds a new object holding the tier's round and reward list and passes it to the row. It shows
 * the description label only for the entry whose index is 0.
 */
using UnityEngine;

public class MatchRewardTipsItemRenderer : UIItemRenderer
{
	LevelGiftItemRenderer mItemRender;
	UILabel mLblDesc;
	
	protected override void Start()
	{
		GameObject prefab = AssetManager.LoadAtModule("LevleGiftItemRenderer","LevelGift");
		
		GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
		instance.transform.parent = gameObject.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		mItemRender = instance.GetComponent<LevelGiftItemRenderer>();
		
		// The claim button is destroyed because these rows only display rewards and never claim
		// them.
		Destroy(UnityHelper.GetButton(instance,"BtnReward").gameObject);
		
		UISprite bg = UnityHelper.GetSprite(instance,"Background");
		bg.width = 500;
		
		UISprite canvas = UnityHelper.GetSprite(instance,"Canvas");
		canvas.transform.localPosition = new Vector3(0,canvas.transform.localPosition.y);
		
		UISprite tittle = UnityHelper.GetSprite(instance,"Tittle");
		tittle.width = 180;
		tittle.transform.localPosition = new Vector3(-250,tittle.transform.localPosition.y);
				
		mLblDesc = UnityHelper.GetLabel(transform,"Label");
		mLblDesc.text = "每勝出一場便獲得1份";
		mLblDesc.MakePixelPerfect();
		mLblDesc.gameObject.SetActive(false);
		
		base.Start();
	}

	protected override void CommitData ()
    {
        if (mData != null)
        {
            ASObject param = (ASObject)mData;

            ASObject item = new ASObject();
            item["round"] = param["round"];
            item["rewardList"] = param["rewardList"];
            // A new object is built here so the row receives only round, rewardList and a flag of
            // 0, and not the index field.
            item["flag"] = 0;
			
			int index = (int)param["index"];
			// Only the first tier shows the description, so the note appears once at the top of
			// the list.
			if (index == 0)
			{
				mLblDesc.gameObject.SetActive(true);
			}
			else
			{
				mLblDesc.gameObject.SetActive(false);	
			}		
            mItemRender.Data = item;
        }
	}
}
