/*
 * Fills a dungeon reward panel from DungeonModel's mop-up reward and the XmlModel dungeon name,
 * showing difficulty stars, silver, soul and exp counts, and an optional item grid. Setting Data
 * runs CommitData at once, so the models fetched in Awake must exist by then. The panel's size and
 * position depend on how many items there are. Clicking close forwards to eventHandler, and the
 * title text pulses in a repeating scale loop.
 */
using UnityEngine;

public class DungeonFightEndRewardController : MonoBehaviour
{

	public UISprite 			background;
	public GameObject 			titleText;
	public UIButton 			close;
	public UILabel 				dungeonName;
	public UISprite 			difficultyLabel;
	public UIGrid 				star;
	public UISprite[] 			stars;
	public UILabel 				silverCoinNum;
	public UILabel 				soulNum;
	public UILabel 				expNum;
	public GameObject 			itemListRewardGO;
	
	public VoidEventHandler 	eventHandler;
	
	private DungeonModel 		mModel;
	private XmlModel 			xmlModel;
	
	/// <summary>
	/// Only the value 3 fills the panel; any other value leaves every widget as it was.
	/// </summary>
	private int 				mData;
	
	void Awake()
	{
		mModel = ModelManager.GetModel<DungeonModel>();
		xmlModel = ModelManager.GetModel<XmlModel>();
	}
	
	void Start ()
	{
		EventDelegate.Add(close.onClick, OnClose);
	}
	
	public void CommitData()
	{
		if(mData == 3)
		{
			dungeonName.text = xmlModel.GetXmlItem<XmlDungeon>(mModel.mCurDungeonVO.dungeon_id).name;
			// The difficulty selects the sprite, e.g. difficulty 2 gives "name_2".
			difficultyLabel.spriteName = "name_" + mModel.mMopUpReward.difficulty.ToString();
			if(mModel.mMopUpReward.difficulty == 1)
			{
				stars[0].gameObject.SetActive(true);
				stars[1].gameObject.SetActive(false);
				stars[2].gameObject.SetActive(false);
			}
			else if(mModel.mMopUpReward.difficulty == 2)
			{
				stars[0].gameObject.SetActive(true);
				stars[1].gameObject.SetActive(true);
				stars[2].gameObject.SetActive(false);
			}
			else
			{
				stars[0].gameObject.SetActive(true);
				stars[1].gameObject.SetActive(true);
				stars[2].gameObject.SetActive(true);
			}
			// Makes the grid re-lay out the stars after their visibility changed.
			star.repositionNow = true;
			
			silverCoinNum.text = mModel.mMopUpReward.silverNum.ToString();
			soulNum.text = mModel.mMopUpReward.soulNum.ToString();
			expNum.text = mModel.mMopUpReward.expNum.ToString();
			
			OnScaleText();
			
			if(mModel.mMopUpReward.itemList.Count > 0)
			{
				itemListRewardGO.SetActive(true);
				ItemListSprite script = itemListRewardGO.GetComponent<ItemListSprite>();
				script.transform.localPosition = new Vector3(0, 55, 0);
				script.displayRow = 2;
				script.displayNum = 3;
				script.isTitle = true;
				script.title = "獲得戰利品";
				script.Data = getItemValueFromList(mModel.mMopUpReward.itemList);
				
				// With displayNum 3, up to three items fill one row, so a 550-high background is
				// used; four or more take two rows, a 700-high background and a lower close
				// button.
				if(mModel.mMopUpReward.itemList.Count <= 3)
				{
					background.height = 550;
					close.transform.localPosition = new Vector3(0, -140, 0);
					transform.localPosition = new Vector3(0, - Config.RealHeight/2 - 150, 0);
					gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 150, 0);
				}
				else
				{
					background.height = 700;
					close.transform.localPosition = new Vector3(0, -288, 0);
					transform.localPosition = new Vector3(0, - Config.RealHeight/2 - 75 - 30, 0);
					gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 45, 0);
				}
			}
			else
			{
				if(itemListRewardGO != null)
					itemListRewardGO.SetActive(false);
				background.height = 400;
				close.transform.localPosition = new Vector3(0, 20, 0);
				transform.localPosition = new Vector3(0, - Config.RealHeight/2 - 225, 0);
				gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 225, 0);
			}
		}
	}
	
	/// <summary>
	/// Casts each entry to ItemValue, so an entry of another type throws; an empty list gives an
	/// empty array.
	/// </summary>
	private ItemValue[] getItemValueFromList(ListCollection list)
	{
		int length = list.Count;
		ItemValue[] array = new ItemValue[length];
		for(int i = 0; i < length; i++)
		{
			array[i] = (ItemValue)list[i];
		}
		return array;
	}
	
	private void OnScaleText()
	{
		// After the delay, scales the title to 1.5 over 0.1s and back to 1 over 0.1s, then calls
		// itself again. The one-shot handlers keep callbacks from piling up on the tweens.
		UIDelayCall.Begin(gameObject, 1, delegate() {
			TweenScale tweenScale = TweenScale.Begin(titleText, 0.1f, new Vector3(1.5f, 1.5f, 1f));
			tweenScale.method = UITweener.Method.EaseIn;
			EventDelegate.Add(tweenScale.onFinished, delegate() {
				tweenScale = TweenScale.Begin(titleText, 0.1f, new Vector3(1f, 1f, 1f));
				tweenScale.method = UITweener.Method.EaseOut;
				EventDelegate.Add(tweenScale.onFinished, OnScaleText, true);
			}, true);
		});
	}
	
	private void OnTriggerEvent(string type, object data)
	{
	}
	
	private void OnClose()
	{
		// eventHandler must be assigned before close can be clicked.
		eventHandler();
	}
	
	public int Data
	{
		get {return mData;}
		set
		{
			mData = value;
			CommitData();
		}
	}
}
