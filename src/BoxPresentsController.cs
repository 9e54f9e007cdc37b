/*
 * Fills the inherited presents view with box-opening progress. Start builds the view, subscribes
 * to the model and requests data. The success handler reads the model's public value and writes
 * the time, description, remaining count, progress text, progress bar and reward list.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BoxPresentsController : HeroPresentsController
{
	private BoxPresentsModel mBoxPresentsModel;
	
	protected override void Start()
	{
		InitView();
		
		InitEvent();
	}
	
	protected override void OnDestroy()
	{
		if(mBoxPresentsModel != null){
			mBoxPresentsModel.RemoveObserver(BoxPresentsType.GET_BOX_PRESNETS_VALUE_SUCCEED,
				OnGetBoxPresentsValueSucceed);
		}	
	}
	
	protected override void InitView()
	{
		base.InitView();
		
		// Replaces the list item renderer after base InitView has set up the view.
		mListContent.ItemRenderer = AssetManager.LoadAtModule("PresentsRewardItemRenderer", "Controls");
	}
	
	private void InitEvent()
	{
		mBoxPresentsModel = ModelManager.GetModel<BoxPresentsModel>();
		
		mBoxPresentsModel.AddObserver(BoxPresentsType.GET_BOX_PRESNETS_VALUE_SUCCEED,
				OnGetBoxPresentsValueSucceed);
		
		mBoxPresentsModel.DoGetBoxPresents();
	}
	
	private void OnGetBoxPresentsValueSucceed(object data)
	{
		mActivityTime.text = "[00FF00]活動時間: " + mBoxPresentsModel.boxPresentsValue.time_str;
		
		mDescription.text = mBoxPresentsModel.boxPresentsValue.desc;
		
		// Remaining opens are next_count minus count; for example 7 of 10 shows 3. The value is
		// negative once count passes next_count.
		mRewardConditions.text = "[000000]再開啟[-][00ff00]" + 
			(mBoxPresentsModel.boxPresentsValue.next_count - mBoxPresentsModel.boxPresentsValue.count)+"[-][000000]個寶箱後即可獲得[-]";
		
		// Below the target the count is red and the reward is shown; at or above it the count is
		// green and the complete label replaces the reward.
		if (mBoxPresentsModel.boxPresentsValue.count < mBoxPresentsModel.boxPresentsValue.next_count) {
		
			mProgressLabel.text = "[FF0000]" + mBoxPresentsModel.boxPresentsValue.count + 
				"[-][00FF00]/" + mBoxPresentsModel.boxPresentsValue.next_count + "[-]";
			
			mCompleteLabel.gameObject.SetActive(false);
			
			mReward.SetActive(true);
		
		}else {
			
			mProgressLabel.text = "[00FF00]" + mBoxPresentsModel.boxPresentsValue.count + 
				"[-][00FF00]/" + mBoxPresentsModel.boxPresentsValue.next_count + "[-]";
			
			mCompleteLabel.gameObject.SetActive(true);
			
			mReward.SetActive(false);
			
		}
		
		// For example 7/10 gives 0.7. A next_count of 0 makes the float division infinite, or NaN
		// when count is also 0.
		mProgressBar.value = ((float)mBoxPresentsModel.boxPresentsValue.count) / 
			((float)mBoxPresentsModel.boxPresentsValue.next_count);
		
		// Each call builds a new collection, and the model clears the previous one.
		mListContent.DataProvider = mBoxPresentsModel.GetPresentsRewardCollection();
	}
}
