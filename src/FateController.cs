/*
 * Drives the fate screen, where seven ball objects sit on fixed arc slots and the middle slot
 * holds the ball whose id equals the current fate level. Data arrives through FateModel observers:
 * the fate list assigns ball ids, and a level-up success plays a floating bonus label, then the
 * star effect, then MoveFateBall. MoveFateBall shifts every ball one slot left, and
 * OnFinishMoveBall then re-ids the wrapped ball and re-enables clicks. mIsCanClick and the
 * full-screen mOverlay collider gate input during a request or a move. mFateLevel is the shared
 * current level read by click handling, movement and UpdateAddAttribute.
 */
using UnityEngine;
using System.Collections.Generic;

public class FateController : Controller
{
	GameObject mFatePanel;
	GameObject mFateBall;
	GameObject mFateAttribute;
	GameObject mFateMain; 
	UILabel mAddAttribute;
	UILabel mNowStarsValue; 
	UILabel mCostStarsValue; 
	UILabel mCostSliverValue;
	UILabel mEvolution2;
	UILabel mEvolution2Equip;
	UILabel mLabelAddAttributeFloat;
	UITexture mBackground;
	UITexture mHeroBody;
	UISprite mFateBallCircle;
	UIAnimation mFateBallMC;
	UIAnimation mFateStarMC;
	TweenPosition mTweenBody;
	GameObject mShadow;
	GameObject mEquipTips;
	GameObject mMoveBall;
	/// <summary>
	/// Renderers of the seven balls in creation order, with the same indices as mBalls.
	/// </summary>
	List<UIFateBallItemRenderer> mFateBalls;
	List<UIGhostChooseItemRenderer> mGhostChoose;
	List<GameObject> mBalls;
	FateAttributeController mFateAttributeController;
	FateModel mFateModel;
	/// <summary>
	/// False while balls are shifting; OnClickFateBall and MoveFateBall return early while it is
	/// false.
	/// </summary>
	bool mIsCanClick = true;
	/// <summary>
	/// Count of completed MoveFateBall passes; modulo 7 it picks the ball that has just reached
	/// slot 0.
	/// </summary>
	int mMoveTime;
	int mFateLevel;
	/// <summary>
	/// Set by UpdateAddAttribute when the level being unlocked carries the evolution marker, and
	/// read after the next ball move.
	/// </summary>
	bool mEvolution;
	GlobalModel mGlobalModel; 
	int mNowStars;
	/// <summary>
	/// Scratch position for the floating bonus label; only y is ever changed, so x and z stay 0.
	/// </summary>
	Vector3 mVecAttribute;
	TweenPosition mTweenPositionA;
	TweenPosition mTweenPositionB;
	TweenAlpha mTweenAlpha;
	BoxCollider mOverlay;

	protected override void Start()
	{
		// Order matters: InitView finds the objects the later steps use, InitEvent registers
		// observers and requests the list, Layout positions the views, and CreateFateMain builds
		// the balls that OnGetFateListSucceed fills with ids.
		InitView();
		InitEvent();
		Layout();
		CreateFateMain();
		base.Start();
	}

	void InitView()
	{
		mFatePanel = UnityHelper.GetObject(transform, "FatePanel");
		mFateBall = UnityHelper.GetObject(mFatePanel, "FateMain/FateBall");
		mFateAttribute = UnityHelper.GetObject(transform, "Attribute");
		mFateMain = UnityHelper.GetObject(mFatePanel, "FateMain");
		mShadow = UnityHelper.GetObject(mFateAttribute, "Shadow");
		mEquipTips = UnityHelper.GetObject(mFateAttribute, "EquipTips");
		mAddAttribute = UnityHelper.GetLabel(mFateMain, "AttributeBackground/AddAttribute");
		mNowStarsValue = UnityHelper.GetLabel(transform, "Costs/Stars/StarsValue");
		mCostStarsValue = UnityHelper.GetLabel(mFateMain, "AttributeBackground/Cost/Star/StarValue");
		mCostSliverValue = UnityHelper.GetLabel(mFateMain, "AttributeBackground/Cost/Sliver/SliverValue");
		mEvolution2 = UnityHelper.GetLabel(mFateAttribute, "Shadow/Evolution2");
		mEvolution2Equip = UnityHelper.GetLabel(mFateAttribute, "EquipTips/Evolution2");
		mLabelAddAttributeFloat = UnityHelper.GetLabel(mFateMain, "AddAttributeFloat");
		mBackground = UnityHelper.Get<UITexture>(transform, "Background");
		mHeroBody = UnityHelper.Get<UITexture>(mFateMain, "Player");
		mFateBallCircle = UnityHelper.GetSprite(mFateMain, "FateBallCircle");
		mFateBallMC = UnityHelper.Get<UIAnimation>(mFateMain, "FateBallMC");
		mFateStarMC = UnityHelper.Get<UIAnimation>(mFateMain, "FateStarEffect");
		mTweenBody = UnityHelper.Get<TweenPosition>(mFateMain, "Player");
		mOverlay = UnityHelper.Get<BoxCollider>(transform, "Overlay/Overlay");
	}

	void InitEvent()
	{
		mFateBalls = new List<UIFateBallItemRenderer>();
		mBalls = new List<GameObject>();
		mGlobalModel = ModelManager.GetModel<GlobalModel>(); 
		mFateModel = ModelManager.GetModel<FateModel>();
		mFateAttributeController = mFateAttribute.GetComponent<FateAttributeController>();
		// Cleared so FateModel forwards the list response to observers instead of only checking
		// the level-up flag.
		mFateModel.isAfterBattle = false;
		mFateModel.DoGetFateList();
		mVecAttribute = new Vector3();
		AddEventHandler();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	protected override void OnDestroy()
	{
		// Detaches the handlers added in AddEventHandler and destroys the seven ball clones made
		// in CreateFateMain.
		if(mFateModel != null)
		{
			mFateModel.RemoveObserver("get_fate_list_succeed", OnGetFateListSucceed);
			mFateModel.RemoveObserver("up_fate_level_succeed", OnUpFateLevelSucceed);
			mFateModel.RemoveObserver("up_fate_level_defail", OnUpFateLevelDefail);
			for(int i = 0; i < 7; i++)
			{
				Destroy(mBalls[i]);
			}
		}

		base.OnDestroy();
	}

	void Layout()
	{
		// The background is at least 960 tall. With RealHeight 1136 it becomes 1136, the attribute
		// panel sits at y -931, and the overlay collider spans the screen centred at y -568.
		mBackground.height = Mathf.Max((int)Config.RealHeight, 960);
		mFatePanel.transform.localPosition = new Vector3(0f, -620f, 0f);
		mFateAttribute.transform.localPosition = new Vector3(0f, (205f - Config.RealHeight), 0f);
		mOverlay.size = new Vector3(Config.RealWidth, Config.RealHeight, 1);
		mOverlay.center = new Vector3(0, -Config.RealHeight / 2, 0);
		SubUserInfoController.Show(gameObject.transform, 12, -68);
		// Wider aspects move the whole main group; narrower ones place the hero 40 units above the
		// ball circle.
		if(Config.Aspect > 0.6f)
		{
			mFateMain.transform.localPosition = new Vector3(0f, 275f, 0f);
		}
		else
		{
			mHeroBody.transform.localPosition = new Vector3(0f, mFateBallCircle.gameObject.transform.localPosition.y + 40f, 0f);	
		}
		// The body tween bobs between the hero's final y and 20 units above it, so it must be set
		// after the position.
		mTweenBody.from = new Vector3(0f, mHeroBody.transform.localPosition.y, 0f);
		mTweenBody.to = new Vector3(0f, mHeroBody.transform.localPosition.y + 20f, 0f);
	}

	void AddEventHandler()
	{
		mFateModel.AddObserver("get_fate_list_succeed", OnGetFateListSucceed);
		mFateModel.AddObserver("up_fate_level_succeed", OnUpFateLevelSucceed);
		mFateModel.AddObserver("up_fate_level_defail", OnUpFateLevelDefail);
	}

	void OnGetFateListSucceed(object data)
	{
		FateValue mFateValue = (FateValue) data;
		for (int i = 0; i < mFateBalls.Count; i++) 
		{
			FateBallValue mFateBallValue = (FateBallValue) mFateBalls[i].Data;
			List<XmlFate> mxmlFate = XmlModel.GetAll<XmlFate>();
			mFateLevel = mFateValue.fate_level;
			// Ids are spaced so that on a fresh screen ball 3 at slot 3 has the current level and
			// ball 0 at slot 0 holds the next id to wrap. Level 10 gives ids 14, 8, 9, 10, 11, 12,
			// 13 for balls 0 to 6. Past the last XmlFate level, level 21 gives 26, 18, 19, 20, 21,
			// 22, 23.
			if(mFateValue.fate_level <= mxmlFate[mxmlFate.Count - 1].fate_level )
			{
				if( i == 0)
					mFateBallValue.ball_id = mFateValue.fate_level + 4;
				else
					mFateBallValue.ball_id = mFateValue.fate_level - 3 + i;
			} else {
				if(i == 0)
					mFateBallValue.ball_id = mFateValue.fate_level + 5;
				else
					mFateBallValue.ball_id = mFateValue.fate_level - 4 + i;
			}
			// Reassigning Data hands the edited value back to the renderer.
			mFateBalls[i].Data = mFateBallValue;
		}
		mFateLevel = mFateValue.fate_level;
		mFateAttributeController.UpdateAttribute();
		mNowStars = mFateValue.star;
		mNowStarsValue.text = "X" + mFateValue.star.ToString();
		UpdateAddAttribute();
	}

	/// <summary>
	/// Finish callback of the star effect: hides the effect and starts the slot shift.
	/// </summary>
	void finishLevelUp()
	{
		mFateStarMC.gameObject.SetActive(false);
		mFateStarMC.isPlay = false;
		MoveFateBall();
	}

	void OnUpFateLevelSucceed(object data)
	{
		// The floating label copies the current bonus text before that text is replaced, starting
		// at y -250.
		mVecAttribute.y = -250f;
		mLabelAddAttributeFloat.transform.localPosition = mVecAttribute;
		mLabelAddAttributeFloat.text = mAddAttribute.text;
		mLabelAddAttributeFloat.MakePixelPerfect();
		ShowAddAttributeFloat();
		FateValue mFateValue = (FateValue) data;
		mFateLevel = mFateValue.fate_level;
		GlobalModel.GetUser().fate_lv = mFateValue.fate_level;
		List<XmlFate> mxmlFate = XmlModel.GetAll<XmlFate>();
		// Past the last XmlFate level every ball is lit, so the cost animation stops.
		if( mFateValue.fate_level > mxmlFate[mxmlFate.Count - 1].fate_level)
		{
			mAddAttribute.text = "已點亮全部天命";
			mFateBallMC.isPlay = false;
			mFateBallMC.gameObject.SetActive(false);
		}
		// mMoveBall is the ball clicked in OnClickFateBall. It is marked lit, and its renderer
		// gets the value 0.7 seconds later, but only if the renderer and its fateDisable still
		// exist.
		UIFateBallItemRenderer itemRenderer = mMoveBall.GetComponent<UIFateBallItemRenderer>();
		FateBallValue bVal = (itemRenderer.Data as FateBallValue);
		bVal.ball_status = true;
		UpdateManager.GetInstance().DelayCall(delegate() {
			if(itemRenderer != null && itemRenderer.fateDisable != null)
				itemRenderer.Data = bVal;
		}, 0.7f);
		// Only a selected ball starts the star effect, whose finish leads to finishLevelUp and
		// MoveFateBall; for any other clicked ball no shift starts here.
		if(bVal.isSelected)
		{
			mFateBallMC.gameObject.SetActive(false);
			mFateStarMC.gameObject.SetActive(true);
			mFateStarMC.isPlay = true;
			mFateStarMC.onFinished = finishLevelUp;
		}
		mFateAttributeController.UpdateAttribute();
		mNowStarsValue.text = "X" + mFateValue.star.ToString();
	}

	void OnUpFateLevelDefail(object data)
	{
		// On failure only the overlay is hidden, so clicks reach the balls again.
		mOverlay.gameObject.SetActive(false);
	}

	void ShowAddAttributeFloat()
	{
		// Floating label sequence: it rises from -250 to -100 in 0.5 s, then fades out while
		// moving to -50 in 0.5 s, then OnFinishTweenAlpha ends it.
		mVecAttribute.y = -100;
		mLabelAddAttributeFloat.alpha = 1f;
		mTweenPositionA = TweenPosition.Begin(mLabelAddAttributeFloat.gameObject, 0.5f, mVecAttribute);
		mTweenPositionA.AddOnFinished(OnFinishTweenAttribute);
	}

	void OnFinishTweenAttribute()
	{
		mVecAttribute.y = -50f;
		mTweenAlpha = TweenAlpha.Begin(mLabelAddAttributeFloat.gameObject, 0.5f, 0);
		mTweenPositionB = TweenPosition.Begin(mLabelAddAttributeFloat.gameObject, 0.5f, mVecAttribute);
		mTweenPositionB.AddOnFinished(OnFinishTweenAlpha);
	}

	void OnFinishTweenAlpha()
	{
		// Removes the tween components started by the sequence and parks the hidden label at y
		// -200.
		Destroy(mTweenPositionA);
		Destroy(mTweenPositionB);
		Destroy(mTweenAlpha);
		mVecAttribute.y = -200f;
		mLabelAddAttributeFloat.transform.localPosition = mVecAttribute;
	}

	void CreateFateMain()
	{
		// The body texture follows the user's hero_id; OnFinishMoveBall reloads it the same way
		// after evolution.
		XmlHero mxmlHero = 
			XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
		mHeroBody.mainTexture = 
			AssetManager.Load<Texture>(AssetURI.GetHeroPath(mxmlHero.body_img));
		GameObject mFateBallPrefab = AssetManager.LoadAtModule("FateBallItemRenderer","Fate");
		// Ball i starts at slot i unlit, and ball 3 at the top centre slot starts selected. mBalls
		// and mFateBalls receive the same order.
		for (int i = 0; i < 7; i++) 
		{
			GameObject mFateBallClone = GameObject.Instantiate(mFateBallPrefab) as GameObject;
			mFateBallClone.transform.parent = mFateBall.transform;
			mFateBallClone.transform.localScale = Vector3.one;
			mFateBallClone.transform.localPosition = BallPosition(i);
			mBalls.Add(mFateBallClone);
			FateBallValue mFateBallValue = new FateBallValue();
			mFateBallValue.ball_pos = i;
			mFateBallValue.ball_status = false;
			if( i == 3 )
			{
				mFateBallValue.isSelected = true;
			} else {
				mFateBallValue.isSelected = false;
			}
			UIEventListener.Get(mFateBallClone).onClick = OnClickFateBall;
			UIFateBallItemRenderer itemRenderer = mFateBallClone.GetComponent<UIFateBallItemRenderer>();		
			itemRenderer.Data = mFateBallValue;
			mFateBalls.Add(itemRenderer);
		}
	}

	void OnClickFateBall(GameObject go)
	{
		// Clicks are ignored during a shift. Only the ball whose id equals the current level and
		// that has an XmlFate sends a level-up request, and the overlay blocks further input until
		// success or failure.
		if(mIsCanClick == false)
			return;
		mMoveBall = go;
		UIFateBallItemRenderer itemRenderer = mMoveBall.GetComponent<UIFateBallItemRenderer>();
		FateBallValue fateBallVal = (itemRenderer.Data as FateBallValue);
		if(fateBallVal.ball_id == mFateLevel && itemRenderer.XmlFate != null)
		{
			mOverlay.gameObject.SetActive(true);
			mFateModel.DoFateLevelUp();
		}
	}

	void MoveFateBall()
	{
		// Hides the cost animation and locks clicks. Once the level is past the last XmlFate entry
		// it stops with clicks still locked.
		if(mFateBallMC.isPlaying)
			mFateBallMC.gameObject.SetActive(false);
		if(mIsCanClick == false)
			return;
		mIsCanClick = false;
		List<XmlFate> mxmlFate = XmlModel.GetAll<XmlFate>();
		if( mFateLevel > mxmlFate[mxmlFate.Count - 1].fate_level )
		{
			mOverlay.gameObject.SetActive(false);
			return;
		}
		for (int i = 0; i < 7; i++) 
		{
			GameObject mFateBallObject = mBalls[i];
			UIFateBallItemRenderer itemRenderer = mFateBallObject.GetComponent<UIFateBallItemRenderer>();
			FateBallValue mFateBallValue = itemRenderer.Data as FateBallValue;
			mFateBallValue.isSelected = false;
			// The ball at slot 0 jumps to slot 6 without a tween, and all others tween one slot
			// left in 0.4 s. The ball whose id matches the new level becomes selected, and only
			// its tween end calls OnFinishMoveBall.
			if(mFateBallValue.ball_pos == 0)
			{
				mFateBallObject.transform.localPosition = BallPosition( 6 );
			}
			else
			{
				TweenPosition posAnim = TweenPosition.Begin(mFateBallObject, 0.4f, BallPosition( mFateBallValue.ball_pos - 1));
				posAnim.method = UITweener.Method.EaseOut;
				if( mFateBallValue.ball_id == mFateLevel )
				{
					mFateBallValue.isSelected = true;
					mFateBalls[i].Data = mFateBallValue;
					posAnim.AddOnFinished(OnFinishMoveBall);
				}
			}
			itemRenderer.FateBallTranform();
			// mMoveTime rises once per pass, after the last ball.
			if(i == 6)
			{
				mMoveTime++;
			}
		}
	}

	void OnFinishMoveBall()
	{
		// If the cost animation was running, it is shown again and restarted.
		if(mFateBallMC.isPlaying)
		{
			mFateBallMC.gameObject.SetActive(true);
			mFateBallMC.ResetToBeginning();
		}
		// mEvolution still reflects the level just unlocked, because UpdateAddAttribute runs only
		// after this block.
		if(mEvolution == true && mIsCanClick == false)
		{
			HeroValue mHeroValue = mGlobalModel.GetMainHero();
			XmlHero mxmlHero = 
				XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
			HeroReliveSuccPopup.Show(mHeroValue, "MainHero");
			mHeroBody.mainTexture = 
				AssetManager.Load<Texture>(AssetURI.GetHeroPath(mxmlHero.body_img));
		}
		// Re-ids the ball now at slot 0 so it holds level+4 before it wraps. Example: on the first
		// pass from 10 to 11, ball 0 wraps to slot 6 with 14 (11+3), and ball 1, now at slot 0,
		// gets 15.
		FateBallValue fateBallValue	= (FateBallValue)mFateBalls[mMoveTime % 7].Data;
		fateBallValue.ball_id = mFateLevel + 4;
		mFateBalls[mMoveTime % 7].Data = fateBallValue;
		UpdateAddAttribute();
		mOverlay.gameObject.SetActive(false);					
		mIsCanClick = true;
	}

	void UpdateAddAttribute()
	{
		// The XmlFate keyed by the current level holds the cost and bonus of the next unlock; null
		// means none remains.
		XmlFate mFateLevelUp = XmlModel.Get<XmlFate>(mFateLevel);
		if(mFateLevelUp != null)
		{
			mCostStarsValue.text = "X" + mFateLevelUp.star_cost.ToString();
			mCostSliverValue.text = mFateLevelUp.coins_cost.ToString();
			// The cost animation plays only when silver and stars both cover the cost; mNowStars
			// comes from the fate list.
			if(GlobalModel.GetUser().silver >= mFateLevelUp.coins_cost && mNowStars >= mFateLevelUp.star_cost)
			{
				mFateBallMC.isPlay = true;
				mFateBallMC.gameObject.SetActive(true);
			}
			else 
			{
				mFateBallMC.isPlay = false;
				mFateBallMC.gameObject.SetActive(false);
			}
		}
		// The evolution position is the first XmlFate with the "79" marker. Before it, mShadow
		// shows the levels left (level 12 with the marker at 15 shows 3); at it, a fixed text;
		// after it, mShadow hides and mEquipTips counts toward the "80" marker the same way.
		// Before or at the evolution level, mEquipTips keeps its earlier state.
		XmlFate mEvolutionFatePosition = mFateModel.GetEvolutionPosition();
		if(mFateLevelUp != null && mEvolutionFatePosition != null)
		{
			if(mFateLevelUp.fate_level < mEvolutionFatePosition.fate_level)
			{
				mShadow.SetActive(true);
				mEvolution2.text = "[00EEEE]" + (mEvolutionFatePosition.fate_level - mFateLevelUp.fate_level) + "[-]";
			}
			else if(mFateLevelUp.fate_level == mEvolutionFatePosition.fate_level)
			{
				mShadow.SetActive(true);
				mEvolution2.text = "[00EEEE]本次[-]";
			}
			else if(mFateLevelUp.fate_level > mEvolutionFatePosition.fate_level)
			{
				mShadow.SetActive(false);
				if(mShadow != null && mShadow.activeSelf == true)
				{
					mShadow.SetActive(false);
				}
				XmlFate mUnionEvolutionFatePosition = mFateModel.GetUnionEvolutionPosition();
				if(mUnionEvolutionFatePosition != null)
				{
					if(mFateLevelUp.fate_level < mUnionEvolutionFatePosition.fate_level)
					{
						mEquipTips.SetActive(true);
						mEvolution2Equip.text = "[00EEEE]" + (mUnionEvolutionFatePosition.fate_level - mFateLevelUp.fate_level) + "[-]";
					}
					else if(mFateLevelUp.fate_level == mUnionEvolutionFatePosition.fate_level)
					{
						mEquipTips.SetActive(true);
						mEvolution2Equip.text = "[00EEEE]下個[-]";
					}
					else if(mFateLevelUp.fate_level > mUnionEvolutionFatePosition.fate_level)
					{
						mEquipTips.SetActive(false);
					}
				} else {

					mEquipTips.SetActive(false);

				}
			}
		}
		else
		{
			mShadow.SetActive(false);
			if(mShadow != null && mShadow.activeSelf == true)
			{
				mShadow.SetActive(false);
			}
		}

		if(mFateLevelUp != null)
		{	
			// fate_supply_c holds pipe-separated pairs of type code and amount. Codes 1, 2, 6 and
			// 7 each append a coloured label, and other codes add nothing. Example: "1,100|2,20"
			// gives the life label +100 followed by the attack label +20, with no separator. The
			// "79" marker shows a fixed text instead and sets mEvolution.
			if(mFateLevelUp.fate_supply_c != "79")
			{
				string [] CurFate = mFateLevelUp.fate_supply_c.Split('|');
				string AddAttribute = string.Empty;
	
				for(int i = 0; i < CurFate.Length; i++){
					string [] cur = CurFate[i].Split(',');
					switch (int.Parse(cur[0])){
					case 1:
						AddAttribute += "生命[00FF00]+" + int.Parse(cur[1]) + "[-]";
						break;
					case 2:
						AddAttribute += "攻擊[00FF00]+" + int.Parse(cur[1]) + "[-]";
						break;
					case 6:
						AddAttribute += "物防[00FF00]+" + int.Parse(cur[1]) + "[-]";
						break;
					case 7:
						AddAttribute += "法防[00FF00]+" + int.Parse(cur[1]) + "[-]";
						break;
					} 					
				}
				
				mAddAttribute.text = AddAttribute;
				mEvolution = false;
			}
			else
			{
				mAddAttribute.text = "本次主角將進化";	
				mEvolution = true;
			}
		}
		else 
		{
			// With no XmlFate for the level, mEvolution keeps its previous value.
			mAddAttribute.text = "已點亮全部天命";
		}
	}
	
	/// <summary>
	/// Maps slots 0 to 6 to fixed points along an arc, with slot 3 at the top centre; any other
	/// value gives the zero vector.
	/// </summary>
	Vector3 BallPosition(int pos)
	{
		Vector3 mBallPosition;
		mBallPosition = new Vector3();
		mBallPosition.z = 0f;
		if(pos == 0)
		{
			mBallPosition.x = -400f;
			mBallPosition.y = -80f;
		}	
		else if(pos == 1)
		{
			mBallPosition.x = -261f;
			mBallPosition.y = -36f;
		}	
		else if(pos == 2)
		{
			mBallPosition.x = -156f;
			mBallPosition.y = 30f;
		}	
		else if(pos == 3)
		{
			mBallPosition.x = 4f;
			mBallPosition.y = 60f;
		}
		else if(pos == 4)
		{
			mBallPosition.x = 156f;
			mBallPosition.y = 30f;
		}	
		else if (pos == 5)
		{
			mBallPosition.x = 261f;
			mBallPosition.y = -36f;
		}
		else if (pos == 6)
		{
			mBallPosition.x = 400f;
			mBallPosition.y = -120f;
		}
		return mBallPosition;
	}
}
