/*
 * Player profile popup tracked through the static mInstance. Show creates and opens it through
 * PopupManager, or reuses it, then calls InvalidNow; Hide closes it. Start collects widgets from
 * three forms, adds a family war logo and registers for the GlobalModel's UpdateUserTimer and
 * UpdateUserAfter notices. CommitData fills every field from the current user, while the notices
 * refresh only the recovery timers or the nickname and power. OnDestroy unregisters both notices.
 */
using UnityEngine;

public class UserPopup : UIAutoCommitBehaviour
{
	private static UserPopup mInstance = null;

	private UISprite mHeadColor;
	private UISprite mHeadBorder;
	private UISprite mHeadIcon;
	private UILabel mLevel;
	private UILabel mNickname;
	private UISprite mVipLevel1;
	private UISprite mVipLevel2;
	private NumberSprite mAbility;
	private UIProgressBar mExpProgress;
	private UILabel mExpLabel;
	private UILabel mHeroNum;
	private UILabel mGoldCoin;
	private UILabel mSilverCoin;
	private UILabel mHeroSoul;
	private UILabel mSeyen;
	private UILabel mOrder;
	private UILabel mOrderTime;
	private UILabel mEndurace;
	private UILabel mEnduraceTime;
    private UILabel mLblUID;


	// 公會聯盟標誌
	private FamilyWarLogo mFamilyWarLogo;
	
	private GlobalModel mGlobalModel;

	protected override void Start()
	{
		//- 基本資料
		GameObject form1 = UnityHelper.GetObject(transform, "Form1");
		mHeadColor = UnityHelper.GetSprite(form1,"Head/Color");
		mHeadBorder = UnityHelper.GetSprite(form1,"Head/Border");
		mHeadIcon = UnityHelper.GetSprite(form1,"Head/Icon");
		mLevel = UnityHelper.GetLabel(form1, "Level/Label");
		mNickname = UnityHelper.GetLabel(form1,"Nickname");
		mVipLevel1 = UnityHelper.GetSprite(form1,"Vip/Sprite1");
		mVipLevel2 = UnityHelper.GetSprite(form1,"Vip/Sprite2");
		mAbility = UnityHelper.Get<NumberSprite>(form1,"Ability/Number");
		mExpProgress = UnityHelper.Get<UIProgressBar>(form1,"Exp");
		mExpLabel = UnityHelper.GetLabel(form1,"Exp/Label");
		
		//- 其他資料
		GameObject form2 = UnityHelper.GetObject(transform, "Form2");
		mHeroNum = UnityHelper.GetLabel(form2, "HeroNum");
		mGoldCoin = UnityHelper.GetLabel(form2, "GoldCoin");
		mSilverCoin = UnityHelper.GetLabel(form2, "SilverCoin");
		mHeroSoul = UnityHelper.GetLabel(form2, "HeroSoul");
		mSeyen = UnityHelper.GetLabel(form2, "Seyen");
		
		//- 訂單資料
		GameObject form3 = UnityHelper.GetObject(transform, "Form3");
		mOrder = UnityHelper.GetLabel(form3, "Order");
		mOrderTime = UnityHelper.GetLabel(form3, "OrderTime");
		mEndurace = UnityHelper.GetLabel(form3, "Endurace");
		mEnduraceTime = UnityHelper.GetLabel(form3, "EnduraceTime");


		// 隱藏VIP區塊
		GameObject vip = UnityHelper.GetObject (form1, "Vip");
		// The whole VIP block is shown only when Config.IsShowVip is set.
		vip.SetActive (Config.IsShowVip);

		// 聯盟LOGO
		
		GameObject logoObj = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
		GameObject logoIns = UnityEngine.Object.Instantiate(logoObj) as GameObject;
		
		// 變更聯盟logo
		logoIns.transform.parent = form1.transform;
		logoIns.transform.localScale = Vector3.one;
		mFamilyWarLogo = logoIns.GetComponent<FamilyWarLogo>();


		// 更換名字
		UIButton btn = UnityHelper.GetButton(form1,"Change");
		EventDelegate.Add(btn.onClick, OnClickChangeName);

        //玩家ID
        mLblUID = UnityHelper.GetLabel(transform, "Form1/UID");

		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateUserTimer", OnUpdateTimer);
		mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);

		mGlobalModel.DoUpdatePower();
		
		base.Start();
	}

	protected override void CommitData()
	{
		UserValue user = mGlobalModel.User;
		// The hero's quality picks the head frame sprites and the nickname colour.
		XmlHero xmlHero = XmlModel.Get<XmlHero>(user.hero_id);
		string viplevel = user.vip_lv.ToString();
		
		mHeadColor.spriteName = "frame_color_" + xmlHero.quality;
		mHeadBorder.spriteName = "hero_frame_" + xmlHero.quality;
		mHeadIcon.spriteName = xmlHero.head_icon;
		mLevel.text = user.level.ToString();
		mNickname.text = user.nickname;
		mNickname.color = ColorConfig.GetColor(xmlHero.quality);

		// The VIP level is drawn as up to two digit sprites. Level 12 uses s_vip_1 and s_vip_2,
		// level 5 hides the second sprite, and a longer number shows only its first two digits.
		mVipLevel1.spriteName = "s_vip_" + viplevel[0];
		mVipLevel1.MakePixelPerfect();
		mVipLevel2.gameObject.SetActive(viplevel.Length > 1);
		if(viplevel.Length > 1)
		{
			mVipLevel2.spriteName = "s_vip_" + viplevel[1];	
		}
		mVipLevel2.MakePixelPerfect();

		mAbility.Number = user.battle_num.ToString();
		// The float casts keep the fraction, so 50 of 200 gives 0.25 rather than integer 0.
		mExpProgress.value = (float) user.exp / (float) user.max_exp;
		mExpLabel.text = user.exp + "/" + user.max_exp;
		
		// Shows the heroes now in the lineup against user.GetLineupHeroCount().
		mHeroNum.text = "上陣夥伴： " + mGlobalModel.GetLineupHeroes ().Count + "/" + user.GetLineupHeroCount() ;
		mGoldCoin.text = "金判：   " + user.gold;
		mSilverCoin.text = "銀幣：   " + user.silver;
		mHeroSoul.text = "元氣：   " + user.hero_soul;
		mSeyen.text = "勾玉：   " + user.seyen;
		
		mOrder.text = "體力：    " + user.orders + "/" + user.orders_max;
		mEndurace.text = "耐力：    " + user.endurace + "/" + user.endu_max;


		// logo
		mFamilyWarLogo.Depth = mNickname.depth;
		mFamilyWarLogo.Data = GlobalModel.GetUser().huid;
		// The logo's x is the nickname's x plus its width plus 25, so x 10 and width 120 give 155.
		mFamilyWarLogo.transform.localPosition = new Vector3 (mNickname.transform.localPosition.x + mNickname.width + 25, mNickname.transform.localPosition.y, 0);

		// At max level this overrides the exp text and bar set above.
		if(user.level >= user.max_level)
		{
			mExpLabel.text = "Max";
			mExpProgress.value = 1.0f;
		}
	

		// Timers are written on every full commit as well as on each UpdateUserTimer notice.
		UpdateTimer();

        // The UID label is written only for the FanAndroid target; elsewhere it keeps its prefab
        // text.
        if (Config.Target == PlatformTarget.FanAndroid)
        {
            mLblUID.text = "UID:" + Config.CPUID;
        }
	}

	void OnDestroy()
	{
		if(mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateUserTimer", OnUpdateTimer);
			mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
			// Clearing the field makes a second call skip the removal.
			mGlobalModel = null;
		}
	}

	private void UpdateTimer()
	{
		UserValue user = mGlobalModel.User;
		// [00ffff] and [-] are NGUI colour markup wrapping each time string from
		// TimeHelper.GetString.
		string orderTime = ("體力恢復時間：[00ffff]" + TimeHelper.GetString (user.order_left_time) + "[-]");
		orderTime += ("\n體力全部回滿：[00ffff]" + TimeHelper.GetString(user.order_full_time) + "[-]");
		mOrderTime.text = orderTime;

		string enduranceTime =("耐力恢復時間：[00ffff]" + TimeHelper.GetString (user.endu_left_time) + "[-]");
		enduranceTime += ("\n耐力全部回滿：[00ffff]" + TimeHelper.GetString (user.endu_full_time) + "[-]");
		mEnduraceTime.text = enduranceTime;
	}

	private void UpdateAbility()
	{
		UserValue user = mGlobalModel.User;
		mNickname.text = user.nickname;
		mAbility.Number = user.battle_num.ToString();
	}

	private void OnClickChangeName()
	{
		ChangeNamePopup.Show();
	}

	private void OnUpdateTimer(object data)
	{
		UpdateTimer();
	}
	
	private void OnUpdateUser(object data)
	{
		// A user update refreshes only the nickname and power. Other fields change only when
		// CommitData runs again, such as through Show.
		UpdateAbility();
	}

	public void Open()
	{
		PopupManager.AddPopup(gameObject, true, true, null);
	}
	
	public void Close()
	{
		// Cleared before removal so the next Show builds a fresh popup.
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}
	
	public static void Show()
	{
		// A repeat Show while an instance exists skips creation but still refreshes it below.
		if (mInstance == null)
		{
			GameObject res = AssetManager.LoadAtControls("UserPopup");
			GameObject ins = Object.Instantiate(res) as GameObject;
			mInstance = ins.GetComponent<UserPopup>();
			mInstance.Open();
		}
		// Runs for new and existing instances alike, so each Show redraws from the current user.
		mInstance.InvalidNow();
	}
	
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
}
