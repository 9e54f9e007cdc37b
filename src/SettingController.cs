/*
 * A settings panel. InitView sizes the background and scroll area to the screen height and shows
 * or hides rows by platform target, user state and build. InitEvent loads the stored music and
 * sound choices and wires every row. The toggle handlers skip their first call. On two targets the
 * Binding row opens BindAccountController in guest-conversion or password-change mode, chosen by
 * the isGuest pref that BindAccountController clears after a successful bind.
 */
using UnityEngine;

public class SettingController : Controller
{
	/// <summary>
	/// True until the first onChange call, which fires on enable, has been swallowed.
	/// </summary>
	private bool mFirstMusic = true;
	private bool mFirstSound = true;

	protected override void Start()
	{
		InitView();
		InitEvent();
	}

	private void InitView()
	{
		//是否審核
		bool isAudit = Config.Target == PlatformTarget.PP || Config.Target == PlatformTarget.ITools || Config.Target == PlatformTarget.XY || Config.Target == PlatformTarget.I4 || Config.Target == PlatformTarget.Baidu91 || Config.Target == PlatformTarget.YaoWanDownjoy || Config.Target == PlatformTarget.DownjoyIos  || Config.Target == PlatformTarget.Haima || Config.Target == PlatformTarget.Tongbu || Config.Target == PlatformTarget.IApple;
		bool isNotAccountPlatform = Config.Target != PlatformTarget.PP && Config.Target != PlatformTarget.Haima  && Config.Target != PlatformTarget.YaoWanMi && Config.Target != PlatformTarget.UC && Config.Target != PlatformTarget.YaoWanBaidu && Config.Target != PlatformTarget.YaoWanOppo && Config.Target != PlatformTarget.YaoWanLenovo && Config.Target != PlatformTarget.YaoWanPPS && Config.Target != PlatformTarget.YaoWanAnzhi && Config.Target != PlatformTarget.YaoWanHuawei && Config.Target != PlatformTarget.F3 && Config.Target != PlatformTarget.F3GM && Config.Target != PlatformTarget.F3LunPlay && Config.Target != PlatformTarget.FanAndroid;
		bool isYaoWanPlatform = Config.Target == PlatformTarget.YaoWan || Config.Target == PlatformTarget.XY || Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore;
		// True when element 12 of the user's ext_icon is 1; only this controls the Exchange row.
		bool guest = GlobalModel.GetUser().ext_icon[12] == 1;

		//是否打開朋友分享開關
		bool isShare = (Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSJKDLDAppStore || Config.Target == PlatformTarget.IDSSNJXAppStore || Config.Target == PlatformTarget.IDSSNJXOLAppStore || Config.Target == PlatformTarget.Debug) && Config.Share;
		
		
		UISprite background = UnityHelper.GetSprite(transform,"Background");
		//高度162為用固定實際高度960-798
		background.height = (int)Config.RealHeight - 162;
		
		UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		UIWidget outline = UnityHelper.Get<UIWidget>(transform, "Outline");
		//高度210為用固定實際高度960-750
		outline.height = (int)Config.RealHeight - 210;
		// Vector4 is a struct, so the copy is edited and then assigned back; editing the property
		// directly would not change the panel.
		Vector4	newClipRegion = panel.baseClipRegion;
		newClipRegion.w = Config.RealHeight - 210;
		// Example: RealHeight 960 gives w 750 and y -375, so the clip region's top edge sits at
		// the panel origin and it extends downward.
		newClipRegion.y = -newClipRegion.w / 2;
		panel.baseClipRegion = newClipRegion;
		
		GameObject grid = UnityHelper.GetObject(panel, "Grid");
		GameObject exchange = UnityHelper.GetObject(grid, "Exchange");
		GameObject center = UnityHelper.GetObject(grid, "Center");
		GameObject bind = UnityHelper.GetObject(grid, "Binding");
		GameObject report = UnityHelper.GetObject(grid, "Report");
		GameObject login = UnityHelper.GetObject(grid, "Login");
		GameObject share = UnityHelper.GetObject(grid, "Share");
		
		// Each row is shown only while its flag holds; Report appears only in debug builds.
		exchange.SetActive(guest);
		center.SetActive(isAudit);
		bind.SetActive(isYaoWanPlatform);
		report.SetActive(Config.IsDebugVersion);
		login.SetActive(isNotAccountPlatform);
		share.SetActive(isShare);

		//妖丸文字設置
		if (Config.Target == PlatformTarget.YaoWan)
		{
			UILabel centerLabel = UnityHelper.GetLabel(grid,"Center/Label");
			centerLabel.text = "繫結賬號";
		}
		else if (Config.Target == PlatformTarget.XY)
		{
			UILabel bindLabel = UnityHelper.GetLabel(grid,"Binding/Label");
			bindLabel.text = "遊客轉正";
		}
		
		// GetInt returns 0 for a missing key, so a device with no isGuest entry gets the
		// password-change labels.
		if (Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore)
		{
			UILabel bindLabel = UnityHelper.GetLabel(grid,"Binding/Label");
			UILabel bindButtonLabel = UnityHelper.GetLabel(bind,"Button/Label");
			
			if (PlayerPrefs.GetInt("isGuest") == 1)
			{
				bindLabel.text = "遊客轉正";
				bindButtonLabel.text = "轉正";				
			}
			else 
			{
                bindLabel.text = "修改密碼";
                bindButtonLabel.text = "修改";		
			}
		}
	}

	private void InitEvent()
	{
		// This is the same Grid that InitView looked up through the panel.
		GameObject grid = UnityHelper.GetObject(transform, "ScrollView/Grid");
		UIToggle music = UnityHelper.Get<UIToggle>(grid, "Music/Toggle");
		UIToggle sound = UnityHelper.Get<UIToggle>(grid, "Sound/Toggle");
		UIButton notice = UnityHelper.GetButton(grid, "Notice/Button");
		UIButton exchange = UnityHelper.GetButton(grid, "Exchange/Button");
		UIButton login = UnityHelper.GetButton(grid, "Login/Button");
		UIButton center = UnityHelper.GetButton(grid, "Center/Button");
		UIButton report = UnityHelper.GetButton(grid, "Report/Button");
		UIButton bind = UnityHelper.GetButton(grid, "Binding/Button");
		UIButton thanks = UnityHelper.GetButton(grid, "Thanks/Button");
		UIButton share = UnityHelper.GetButton(grid, "Share/Button");
		
		//设置选项,默认未设定过的为开启状态
		music.value = PlayerPrefs.GetInt("Music", 1) == 1;
		sound.value = PlayerPrefs.GetInt("Sound", 1) == 1;
		
		// Listeners are attached after the stored values are set, and each handler still drops its
		// first call.
		EventDelegate.Add(music.onChange,OnChangeMusic);
		EventDelegate.Add(sound.onChange,OnChangeSound);
		EventDelegate.Add(notice.onClick, OnNotice);
		EventDelegate.Add(exchange.onClick, OnExchange);
		EventDelegate.Add(login.onClick,OnLogin);
		EventDelegate.Add(center.onClick,OnCenter);
		EventDelegate.Add(report.onClick,OnReport);
		EventDelegate.Add(bind.onClick, OnBinding);
		EventDelegate.Add(thanks.onClick, OnThanks);
		EventDelegate.Add(share.onClick, OnShare);
	}

	/// <summary>
	/// 變動背景音樂選項
	/// </summary>
	private void OnChangeMusic()
	{
		//Enable的瞬間會調用變動,所以第一次調用要過濾掉
		if (mFirstMusic ==  true)
		{
			mFirstMusic = false;
			return;
		}
		// UIToggle.current is the toggle raising the event. The choice is saved as 1 or 0 and
		// applied to the audio manager at once.
		bool isMusic = UIToggle.current.value;
		PlayerPrefs.SetInt("Music", isMusic ? 1 : 0);
		AudioManager.GetInstance().IsMusic = isMusic;
	}

	/// <summary>
	/// 變動音效選項
	/// </summary>
	private void OnChangeSound()
	{
		//Enable的瞬間會調用變動,所以第一次調用要過濾掉
		if (mFirstSound ==  true)
		{
			mFirstSound = false;
			return;
		}
		bool isSound = UIToggle.current.value;
		PlayerPrefs.SetInt("Sound", isSound ? 1 : 0);
		AudioManager.GetInstance().IsSound = isSound;
	}

	/// <summary>
	/// 打開公告面板
	/// </summary>
	private void OnNotice()
	{
		// The settings panel closes before the bulletin board opens.
		OnClose();
		ModuleManager.Show("NewBulletinBoard", null, false);
	}

	private void OnExchange()
	{
		ModuleManager.Show("ActiveNum");
	}

	/// <summary>
	/// 確認退出
	/// </summary>
	private void OnLogin()
	{
		// The callback acts only when detail equals Yes; choosing No leaves the session unchanged.
		Alert.Show("確定要登出當前賬號並返回登入介面嗎？", "提示", (AlertButtonType.Yes | AlertButtonType.No), null, (CloseEventHandler) delegate(uint detail) {
			if (detail == (uint)AlertButtonType.Yes)
			{
				//皮包渠道
				if (Config.Target == PlatformTarget.ITools || Config.Target == PlatformTarget.PP || Config.Target == PlatformTarget.YaoWan || Config.Target == PlatformTarget.Tencent
               || Config.Target == PlatformTarget.YaoWanQihoo360 || Config.Target == PlatformTarget.YaoWanPPS || Config.Target == PlatformTarget.YaoWanWanDouJia || Config.Target == PlatformTarget.YaoWanMuZhiWan || Config.Target == PlatformTarget.LingJing || Config.Target == PlatformTarget.XY
               || Config.Target == PlatformTarget.KY || Config.Target == PlatformTarget.I4 || Config.Target == PlatformTarget.Baidu91 || Config.Target == PlatformTarget.DownjoyIos || Config.Target == PlatformTarget.OpenXLive || Config.Target == PlatformTarget.Haima || Config.Target == PlatformTarget.Tongbu || Config.Target == PlatformTarget.IApple)
				{
					// The listed targets log out through the platform manager, and every other
					// target returns to the game's own login.
					PlatformManager.GetInstance().Logout();
				}
				else
				{
					GameManager.GetInstance().RetrunLogin();;
				}
			}
		});
	}

	private void OnCenter()
	{
		PlatformManager.GetInstance().Center();
	}

	private void OnReport()
	{
		ModuleManager.Show("Report");
	}

	private void OnBinding()
	{
		// The mode follows the same isGuest check that chose this row's label in InitView, and the
		// settings module is hidden behind the popup.
		if (Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore)
		{
			if (PlayerPrefs.GetInt("isGuest") == 1)
			{
				BindAccountController.Show("bindAccount");	
			}
			else 
			{
				BindAccountController.Show("changePassword");	
			}
			ModuleManager.Hide();
			return;
		}
		// All other targets hand binding to the platform manager.
		PlatformManager.GetInstance().ExtraFunction("bind");
	}

	private void OnThanks()
	{
		// The popup becomes a child of this panel, and it destroys itself on close.
		GameObject obj = Load("ThanksPopup");
		NGUITools.AddChild(gameObject, obj);
	}

	private void OnShare()
	{
		SharePopup.Show(1);
	}

	private void OnClose()
	{
		ModuleManager.Hide(gameObject);
	}
}
