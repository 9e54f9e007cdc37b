/*
 * Holds process-wide settings as static fields: the fixed design resolution, the real width,
 * height and scale, login state, build and platform strings, request timeouts, payment options and
 * feature switches. Most fields are mutable defaults, so readers see whatever value was last
 * assigned anywhere.
 */
using System;
using UnityEngine;

public class Config
{
    /// <summary>
    /// The design resolution is portrait, and Aspect below equals 640 / 1136.
    /// </summary>
    public const int DesignWidth = 640;
    public const int DesignHeight = 1136;
    public const int NotificationHeight = 50;
    public const int NavigationHeight = 120;

    /// <summary>
    /// These start equal to the design size until assigned; UISizeAdjustor sizes widgets from
    /// RealWidth and RealHeight.
    /// </summary>
    public static float RealWidth = 640;
    public static float RealHeight = 1136;
    public static float GameScale = 1;

    public static bool IsLogined = false;

    /// <summary>
    /// These stay empty until assigned; nothing here fills them in.
    /// </summary>
    public static string AppID = string.Empty;
    public static string Version = string.Empty;
    public static string Platform = string.Empty;
    public static string Channel = string.Empty;
    public static string Host = string.Empty;
    public static string XmlPath = string.Empty;

    public static float Aspect = 0.56338f;
    public static int Timeout = 15;
	/// <summary>
	/// 请求数据默认超时时间（军团战场）
	/// </summary>
	public static float GroupWarRequestTime = 3f;
	/// <summary>
	/// 是否显示VIP
	/// </summary>
	public static bool IsShowVip = true;
	/// <summary>
	/// 是否显示充值攻略
	/// </summary>
	public static bool IsShowStory = true;

	/// <summary>
	/// 是否显示筹码
	/// </summary>
	public static bool IsShowMyCard = true;
	
	/// <summary>
	/// 是否有GoogleWallet支付。=1平台有(谷歌支付)；=0平台没有(没有谷歌支付)
	/// </summary>
	public static int IsHasGoogleWallet = 1;

    public static bool IsDebugVersion = false;

    /// <summary>
    /// 当前支付方式
    /// </summary>
    public static int PayWay = 2;

    public static bool IsCanPay = true;

    /// <summary>
    /// Both enums hold their default value until assigned.
    /// </summary>
    public static PlatformTarget Target;

    public static PlatformTestTarget TestTarget;

    public static string PayType = "GoogleWallet";

    /// <summary>
    /// 开启觉醒
    /// </summary>
    public static bool Awaken = true;

    /// <summary>
    /// 开启分享
    /// </summary>
    public static bool Share = true;

    /// <summary>
    /// 新将领特权卡（包含新将领的UI条件判断）
    /// </summary>
    public static bool NewHeroShop = true;

    /// <summary>
    /// 平台ID
    /// </summary>
    public static int GameId;

    public static int XmlVersion;

    public static int ScriptVersion;

    public static int MycardShowLevel;

    public static string CPUID = string.Empty;


    public Config()
    {

    }
}
