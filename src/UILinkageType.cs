/*
 * Declares the event name strings that linkage renderers and popups pass to onTrigger or
 * eventHandler, and LinkageValue, the id, level and slot record they display.
 */
using UnityEngine;

public class LinkageEventType
{
	public const string INIT_SUCCEED			= "InitSucced";
	public const string SETUP_SUCCEED			= "SetupSucceed";
	public const string STRENGTHEN_SUCCEED		= "StrengthenSucceed";
	public const string CLICK_REPLACE			= "ClickReplace";
	public const string CLICK_STRENGTHEN		= "ClickStrengthen";
	public const string DO_SETUP    			= "DoSetup";
	public const string DO_STRENGTHEN			= "DoStrengthen";
}

public class LinkageValue
{
	public int	id = 0;
	public int	lv = 0;
	public int	st = 0;
	public int	pos = 0;
}
