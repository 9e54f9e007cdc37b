/*
 * Drives the game's screens end to end through TestGame. Each test starts a canned server with
 * JSON replies keyed by command id and XML tables given as name, content pairs, enters the City
 * and opens a module by its navigation path. It then presses controls and checks the labels,
 * toggles and rows the screen shows, along with the requests recorded in server.Received. The
 * helpers at the end share one rhythm: every press and every row lookup lets the loop run for
 * another 0.2 so started components can fill their data, and every text check waits for the
 * expected value before asserting it. Each test reaches TestGame.Stop in a finally block, even
 * after a failed assertion. The PlayerLoop collection makes xUnit run these tests one at a time,
 * which matters because they share static state such as PlayerPrefs, UIRoot.list, ModelManager and
 * AudioManager.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The screens: Login's windows, Create, Hero and its popups, Dress, Tactics,
// Chat, Setting, Blackuser, Awake, Fate, Genuine, Linkage and Training, each opened as a user opens
// it, its main action done, and what the screen shows from the world's reply and the request that
// the server received.
[Collection("PlayerLoop")]
public class HeroAndChatScreensTests
{
	/// <summary>
	/// A successful action result that is spliced into most canned replies; the refusal replies
	/// further down swap result to 0 and put the message to show in msg.
	/// </summary>
	private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";

	// The sample world's open conditions without Tactics' level 15.
	private const string OpenConditions = "<data id=\"EquipForce\" name=\"a\" open_point=\"10\" point_out=\"b\" />";

	// A hero of the player as the server sends it.
	private static string Hero(int htid, int heroId, int level, int isOn, int relive = 0)
	{
		// Builds one hero object by concatenation. relive defaults to 0, and num, exp and the
		// empty awakening fields are the same for every hero, so tests vary only the ids, level,
		// lineup state and relive.
		return "{ \"htid\": " + htid + ", \"hero_id\": " + heroId + ", \"hero_level\": " + level + ", \"num\": 1, \"is_on\": " + isOn
			+ ", \"relive_level\": " + relive + ", \"exp\": 0, \"awaken_skill\": [], \"awaken_equip\": {} }";
	}

	// The player's heroes: 11 in the lineup, 12 on the bench, 13 and 14 (a copy of 12) spare (is_on 8).
	private static readonly string Heroes = "\"2-1\": { " + Ok + ", \"max\": 4, \"herolist\": [ " + Hero(11, 1, 2, 1) + ", " + Hero(12, 2, 1, 0)
		+ ", " + Hero(13, 3, 1, 8) + ", " + Hero(14, 2, 1, 8) + " ] }";

	/// <summary>
	/// Name, content pairs for the XML tables. Tests append more pairs with Concat, so the array
	/// must keep an even length with each name right before its content. Lead, Alpha and Beta have
	/// ids 1, 2 and 3, matching the hero_id values of Heroes. Only Alpha and Beta carry sell_able,
	/// and only Beta lacks awake_consume.
	/// </summary>
	private static readonly string[] HeroTables =
	{
		"XmlHero", "<data id=\"1\" name=\"Lead\" head_icon=\"h1\" quality=\"4\" level_exp=\"1\" awake_consume=\"1\" value_exp=\"10\" />"
			+ "<data id=\"2\" name=\"Alpha\" head_icon=\"h2\" quality=\"4\" level_exp=\"1\" awake_consume=\"1\" value_exp=\"10\" sell_able=\"1\" />"
			+ "<data id=\"3\" name=\"Beta\" head_icon=\"h3\" quality=\"2\" level_exp=\"1\" value_exp=\"10\" sell_able=\"1\" />",
		"XmlHeroLevelUp", "<data id=\"1\" lv1=\"100\" lv2=\"200\" lv3=\"300\" />",
		// Relive to +1 costs 100 silver and one spare copy of the hero, to +2 200 silver and a copy.
		"XmlAwakeLevelUp", "<data id=\"1\" level_limit_lv1=\"1\" spend_resouce_lv1=\"9,0,100\" spend_oneself_lv1=\"1,1\" change_charter_lv1=\"0\""
			+ " level_limit_lv2=\"1\" spend_resouce_lv2=\"9,0,200\" spend_oneself_lv2=\"1,1\" change_charter_lv2=\"0\" />",
	};

	/// <summary>
	/// Opens the channel window from the login screen's bottom bar, picks its first item and
	/// expects the window gone and the channel button to carry the item's name.
	/// </summary>
	[Fact]
	public void LoginPicksAServerInTheChannelWindow()
	{
		Server server = TestGame.Start();
		try
		{
			Press(TestGame.WaitFor("Login/Bottom/ChannelButton"));
			GameObject item = TestGame.WaitFor("Login/ChannelWindow(Clone)/ScrollView/Layout/ChannelItemRenderer(Clone)");
			// The item exists before its label is filled, so the wait is on the text rather than
			// on the object.
			TestGame.RunUntil(() => item.GetComponentInChildren<UILabel>().text == "Local");
			Press(item);
			// Picking closes the window over later frames, so the test waits for it to leave the
			// scene before the null check.
			TestGame.RunUntil(() => TestGame.Find("Login/ChannelWindow(Clone)") == null);
			Assert.Null(TestGame.Find("Login/ChannelWindow(Clone)"));
			Assert.Equal("Local", TestGame.Find("Login/Bottom/ChannelButton/Label").GetComponent<UILabel>().text);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Logs in through the account window, enters, accepts Create's defaults and expects the City,
	/// plus a 1-1 request carrying the generated nickname and sex_id 1 for the boy.
	/// </summary>
	[Fact]
	public void CreateMakesTheBoyOfItsStartAndEntersTheCity()
	{
		// An account without a character (status 1) goes to Create.
		Server server = TestGame.Start("\"99-1\": { " + Ok + ", \"info\": { \"type\": \"ok\", \"status\": 1, \"server_id\": 1, \"user_id\": 10001,"
			+ " \"user_name\": \"tester\", \"p_name\": \"test\", \"p_uid\": \"tester\", \"p_status\": 0, \"is_ios_version\": 0, \"is_ios_update\": 0,"
			+ " \"is_ios_url\": \"\", \"check_key\": \"local\" } }");
		try
		{
			// All fields of the account form sit under this prefix; the form counts as closed once
			// the prefix no longer resolves.
			const string form = "Login/AccountWindow(Clone)/NormalGame/Login/";
			Press(TestGame.WaitFor("Login/Bottom/AccountButton"));
			TestGame.Type(TestGame.WaitFor(form + "Form/Username/Input"), "tester");
			TestGame.Type(TestGame.WaitFor(form + "Form/Password/Input"), "secret");
			Press(TestGame.WaitFor(form + "Login"));
			TestGame.RunUntil(() => TestGame.Find(form) == null);
			Press(TestGame.WaitFor("Login/Bottom/EnterButton"));

			GameObject create = TestGame.WaitFor("Create");
			// Runs the loop for 0.2 so the toggles are read after Create's start has had its
			// frames.
			TestGame.RunUntil(() => false, 0.2f);
			Assert.True(create.transform.Find("AnchorBottom/Boy").GetComponent<UIToggle>().value);
			Assert.False(create.transform.Find("AnchorBottom/Girl").GetComponent<UIToggle>().value);
			Press(TestGame.WaitFor("Create/AnchorBottom/NextStep"));
			// NextStep fills the nickname. The test reads whatever name was chosen and checks that
			// exact string in the request, so no particular name is assumed.
			string name = TestGame.WaitFor("Create/AnchorBottom/Nickname").GetComponent<UIInput>().value;
			Assert.NotEqual(string.Empty, name);
			Press(TestGame.WaitFor("Create/AnchorBottom/Create"));

			TestGame.WaitFor("City");
			// The 1-1 request is matched by its prefix and by fragments of its JSON body, so the
			// order of its fields and any other fields do not matter.
			Assert.Contains(server.Received, r => r.StartsWith("1-1 ") && r.Contains("\"userName\":\"" + name + "\"") && r.Contains("\"sex_id\":1"));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// With the four heroes of Heroes, the list should show one row per hero, Lead's name with its
	/// level prefix and quality colour, and Beta's quality 2 as two star sprites.
	/// </summary>
	[Fact]
	public void HeroListShowsTheWorldsHeroes()
	{
		Server server = TestGame.Start(Heroes, HeroTables);
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			// One row per herolist entry, including the two spare heroes with is_on 8.
			Assert.Equal(4, Rows(hero, "ListPanel/ListContent").Length);
			// The expected text is built with ColorConfig from Lead's quality 4, so it follows the
			// colour scheme rather than a hard-coded colour; the Lv.2 prefix comes from Lead's
			// hero_level of 2.
			Assert.Contains("[ffffff]Lv.2[-] " + ColorConfig.FormatText("Lead", ColorConfig.GetColorStr(4)), Texts(hero, "ListPanel/ListContent", "Name"));
			// Two-star Beta, the last row, shows two stars.
			Assert.Equal(2, Rows(hero, "ListPanel/ListContent")[3].transform.Find("Quality").GetComponentsInChildren<UISprite>().Length);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Gives Alpha two awakening skills through its table and expects the hero popup to title them
	/// in the group's order.
	/// </summary>
	[Fact]
	public void HeroPopupShowsTheHerosAwakeSkills()
	{
		// The Replace changes only strings containing name="Alpha", which is the XmlHero content
		// alone, so the table names pass through untouched. The XmlAwakeSkill pair is appended
		// afterwards, which keeps names and contents paired. The ids 901 and 902 in the group
		// match the awake_id values.
		string[] tables = HeroTables.Select(t => t.Replace("name=\"Alpha\"", "name=\"Alpha\" awakeskill_id_group=\"1,901|3,902\"")).Concat(new string[]
		{
			"XmlAwakeSkill", "<data awake_id=\"901\" name=\"Swift\" info=\"a\" attribute_type=\"\" attribute_value=\"\" />"
				+ "<data awake_id=\"902\" name=\"Stone\" info=\"b\" attribute_type=\"\" attribute_value=\"\" />"
		}).ToArray();
		Server server = TestGame.Start(Heroes, tables);
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			// Row 1 is Alpha, as the strengthen test also relies on; its head icon opens the hero
			// popup.
			Press(Rows(hero, "ListPanel/ListContent")[1].transform.Find("Head/Icon").gameObject);

			GameObject skills = TestGame.WaitFor("HeroPopup(Clone)/Panel/LayoutBox/AwakeSkill/Form");
			Func<string[]> titles = () => skills.GetComponentsInChildren<UILabel>().Where(l => l.name == "Title").Select(l => l.text).ToArray();
			// Waits for both titles and for the first to be filled, since the labels can exist
			// before their texts are set.
			TestGame.RunUntil(() => titles().Length == 2 && titles()[0] != "");
			Assert.Equal(new string[] { "Swift", "Stone" }, titles());
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Strengthens Alpha with the first offered material. It expects the list and the popup to show
	/// level 3 from the 2-10 reply, and a 2-10 request naming the chosen hero's htid.
	/// </summary>
	[Fact]
	public void HeroStrengthenTakesTheMaterialChosenInItsSlot()
	{
		// The 2-10 reply returns Alpha (htid 12) at level 3, so the reply is the only source of
		// the new level.
		Server server = TestGame.Start(Heroes + ", \"2-10\": { " + Ok + ", \"heroinfo\": " + Hero(12, 2, 3, 0) + " }", HeroTables);
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			// Alpha (12), the second row in the list's order, is strengthened.
			Press(Rows(hero, "ListPanel/ListContent")[1].transform.Find("ButtonOperate").gameObject);
			Press(TestGame.WaitFor("HeroStrengthenPopup(Clone)/Content/Materials/Material1"));
			// Uses the first active row of the material popup, whichever hero the popup lists
			// first.
			GameObject material = Rows(TestGame.WaitFor("StrengthenMaterialPopup(Clone)"), "ScrollView/ListContent")[0];
			Press(material.transform.Find("CheckBox").gameObject);
			// The chosen htid is read from the row's own data, so the request check below does not
			// depend on the popup's ordering.
			int chosen = ((HeroCheckValue)material.GetComponent<UIItemRenderer>().Data).hero.htid;
			Press(TestGame.Find("StrengthenMaterialPopup(Clone)/Bottom/Confirm"));
			// Confirming should fill the first material slot with a hero item.
			Assert.True(TestGame.WaitFor("HeroStrengthenPopup(Clone)/Content/Materials/Material1/heroItem").activeSelf);
			Press(TestGame.Find("HeroStrengthenPopup(Clone)/Border/Bottom/HeroStrengthen"));

			// The list shows the strengthened hero of the reply.
			string alpha = "[ffffff]Lv.3[-] " + ColorConfig.FormatText("Alpha", ColorConfig.GetColorStr(4));
			TestGame.RunUntil(() => Texts(hero, "ListPanel/ListContent", "Name").Contains(alpha));
			Assert.Contains(alpha, Texts(hero, "ListPanel/ListContent", "Name"));
			// The popup shows the new level once its effect has played.
			TestGame.Shows("HeroStrengthenPopup(Clone)/Content/HeroInfo/Attribute/level", "3");
			// The body must end with htid 12, stype 1 and the chosen htid as a string in istr, in
			// that key order, because EndsWith compares the serialized text exactly.
			Assert.Contains(server.Received, r => r.StartsWith("2-10 ") && r.EndsWith("{\"htid\":12,\"stype\":1,\"istr\":\"" + chosen + "\"}"));
			// The hero tab shows the materials; the soul tab shows the soul page in their place.
			Assert.Null(TestGame.Find("HeroStrengthenPopup(Clone)/Content/SoulInfo"));
			Press(TestGame.Find("HeroStrengthenPopup(Clone)/Content/HeroInfo/TabSoul"));
			TestGame.WaitFor("HeroStrengthenPopup(Clone)/Content/SoulInfo");
			Assert.Null(TestGame.Find("HeroStrengthenPopup(Clone)/Content/Materials"));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Switches to the debris tab, where the 2-2 reply holds 10 pieces of debris 301 and 3 of
	/// debris 302.
	/// </summary>
	[Fact]
	public void HeroDebrisTabCombinesAFullSet()
	{
		// Both debris need compose_num 10. Debris 301 has 10 of 10 and composes hero 2, Alpha;
		// debris 302 has 3 of 10 toward hero 3, Beta. The 2-3 reply is a plain success.
		Server server = TestGame.Start(Heroes + ", \"2-2\": { " + Ok + ", \"listvo\": [ { \"etid\": 71, \"id\": 301, \"num\": 10 }, { \"etid\": 72, \"id\": 302, \"num\": 3 } ] }, "
			+ "\"2-3\": { " + Ok + " }",
			HeroTables.Concat(new string[] { "XmlHerosDebris", "<data id=\"301\" name=\"a\" compose_num=\"10\" compose_hero_id=\"2\" /><data id=\"302\" name=\"b\" compose_num=\"10\" compose_hero_id=\"3\" />" }).ToArray());
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			// The hero tab's toggle is expected off once the debris tab is pressed.
			Press(hero.transform.Find("Menu/TabDebris").gameObject);
			Assert.False(hero.transform.Find("Menu/TabHero").GetComponent<UIToggle>().value);
			GameObject[] rows = Rows(hero, "ListPanel/ListContent");
			Assert.Equal(new string[] { "Alpha", "Beta" }, Texts(hero, "ListPanel/ListContent", "Name"));
			// Alpha's ten of ten can be combined, Beta's three cannot.
			Assert.True(rows[0].transform.Find("Combine").gameObject.activeSelf);
			Assert.False(rows[1].transform.Find("Combine").gameObject.activeSelf);
			Press(rows[0].transform.Find("Combine").gameObject);

			AssertAlerted("招募成功");
			// The combine request names the debris entry by its etid 71, not by the debris id 301.
			Assert.EndsWith("{\"etid\":71}", server.Received.Last(r => r.StartsWith("2-3 ")));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Sells Beta from the sell popup. It first presses Sell with nothing checked to get the
	/// client's warning, then checks Beta's row.
	/// </summary>
	[Fact]
	public void HeroSellSendsTheCheckedHero()
	{
		// The sale's update of Beta comes before its reply.
		Server server = TestGame.Start(Heroes + ", \"3-5\": { \"status\": 0, \"result\": 1, \"msg\": \"\", \"pushBefore\": [ { \"dest-cmd\": \"120-7\", \"body\": { \"htid\": 13, \"hero_id\": 3, \"num\": 0 } } ] }", HeroTables);
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			Press(hero.transform.Find("Menu/ButtonSell").gameObject);
			GameObject popup = TestGame.WaitFor("SellItemPopup(Clone)");
			// Nothing checked yet.
			Press(popup.transform.Find("Bottom/Sell").gameObject);
			AssertAlerted("還沒有選擇需要出售的夥伴");
			// Rows are found by a name label containing Beta, since the label text can carry
			// colour markup around the name.
			GameObject row = Rows(popup, "ScrollView/ListContent").First(r => r.transform.Find("Name").GetComponent<UILabel>().text.Contains("Beta"));
			Press(row.transform.Find("CheckBox").gameObject);
			Press(popup.transform.Find("Bottom/Sell").gameObject);

			AssertAlerted("出售成功");
			// istr holds Beta's htid 13 with a count of 1, ended by a bar, and bid is sent as 7.
			Assert.EndsWith("{\"bid\":7,\"istr\":\"13:1|\"}", server.Received.Last(r => r.StartsWith("3-5 ")));
			// The popup stays open without the sold hero.
			Func<string[]> names = () => popup.transform.Find("ScrollView/ListContent").GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
			// Waits for the push to drop Beta's row; the one remaining name label must contain
			// Alpha.
			TestGame.RunUntil(() => names().Length == 1);
			Assert.Contains("Alpha", Assert.Single(names()));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Relives Alpha from +0 to +1. It checks the popup's silver and material cost, the success
	/// popup's title sprite and the 2-9 request.
	/// </summary>
	[Fact]
	public void HeroReliveTakesItsMaterialsAndShowsTheSuccess()
	{
		// The 2-9 reply returns Alpha (htid 12) with the fifth Hero argument, relive_level, set to
		// 1.
		Server server = TestGame.Start(Heroes + ", \"2-9\": { " + Ok + ", \"heroinfo\": " + Hero(12, 2, 1, 0, 1) + " }", HeroTables);
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			Press(Rows(hero, "ListPanel/ListContent")[1].transform.Find("ButtonRelive").gameObject);
			// The silver goes in its label, the spare copy of Alpha in the last slot.
			TestGame.Shows("HeroRelivePopup(Clone)/Content/Silver/Label", "消耗銀幣:   100");
			// Reads 1/1 because htid 14 is the one spare copy of Alpha (hero_id 2), and the table
			// asks for one copy.
			TestGame.Shows("HeroRelivePopup(Clone)/Content/Attribute/Materials/Grid/Material4/number", "1/1");
			Press(TestGame.Find("HeroRelivePopup(Clone)/Border/Bottom/Relive"));

			// The success shows once the effect has played to its end.
			UISprite title = TestGame.WaitFor("HeroReliveSuccPopup(Clone)").transform.Find("Light/RefineSuccess").GetComponent<UISprite>();
			// The wait is on the sprite name itself, not on the popup appearing, because the title
			// is set by the end of the effect.
			TestGame.RunUntil(() => title.spriteName == "relive_succ");
			Assert.Equal("relive_succ", title.spriteName);
			// The 2-9 request carries an sn= field and a body holding only the htid.
			Assert.Contains("2-9 sn=", server.Received.Last(r => r.StartsWith("2-9 ")));
			Assert.EndsWith("{\"htid\":12}", server.Received.Last(r => r.StartsWith("2-9 ")));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// With a max of 4 in Heroes and four heroes, buying five slots should make the capacity label
	/// read 4/9 after the yes button.
	/// </summary>
	[Fact]
	public void HeroExpandAsksAndOnYesBuysFiveSlots()
	{
		Server server = TestGame.Start(Heroes + ", \"3-8\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }", HeroTables);
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			Press(hero.transform.Find("Menu/ButtonExpand").gameObject);
			// The confirm alert's text is compared exactly, including its line break.
			TestGame.Shows("Alert(Clone)/uiText", "購買5個夥伴背包攜帶數量\n需要花費0金判");
			Press(TestGame.Find("Alert(Clone)/yesButton"));

			// 4 is the hero count, and 9 is the old max of 4 plus the five bought slots. The 3-8
			// reply carries no new max, so the 9 comes from the client.
			Shows(hero, "Bottom/LabelCapacity", "攜帶數: [00ff00]4/9");
			// The buy request sends only bid 7.
			Assert.EndsWith("{\"bid\":7}", server.Received.Last(r => r.StartsWith("3-8 ")));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Opens Dress from the lineup hero's button, lists the spare dresses from the empty worn slot,
	/// then the house of all owned dresses.
	/// </summary>
	[Fact]
	public void DressListsTheWorldsDressesAndTheCollection()
	{
		// Both dresses have hpos 0, so none is worn. Robe has quality 2 and Cape quality 3. The
		// test expects the spare list to show Cape first, while the house matches the reply's
		// order.
		Server server = TestGame.Start(Heroes + ", \"3-9\": { " + Ok + ", \"max\": 2, \"collection\": [], \"dressList\": [ "
			+ "{ \"etid\": 51, \"item_id\": 701, \"num\": 1, \"level\": 1, \"hpos\": 0 }, { \"etid\": 52, \"item_id\": 702, \"num\": 1, \"level\": 2, \"hpos\": 0 } ] }",
			HeroTables.Concat(new string[] { "XmlDress", Dress(701, "Robe", 2) + Dress(702, "Cape", 3) }).ToArray());
		try
		{
			// The lineup hero's button in the Hero list opens the dresses.
			GameObject hero = OpenModule("SubNavigations/Hero");
			// Row 0 is Lead, the lineup hero with is_on 1; its operate button opens Dress, where
			// Alpha's opens the strengthen popup.
			Press(Rows(hero, "ListPanel/ListContent")[0].transform.Find("ButtonOperate").gameObject);
			GameObject dress = TestGame.WaitFor("City/anchorModule/Dress");
			TestGame.RunUntil(() => false, 0.2f);
			// No dress is worn: the empty slot opens the spare list.
			Press(dress.transform.Find("DressForm/Center/DressItem").gameObject);
			Assert.Equal(new string[] { "Cape", "Robe" }, Texts(dress, "DressList/ScrollPanel/ListContent", "Name"));

			// Back returns from the spare list to the form so the house button is pressed on the
			// form.
			Press(dress.transform.Find("DressList/Top/Back").gameObject);
			Press(dress.transform.Find("DressForm/House").gameObject);
			Assert.Equal(new string[] { "Robe", "Cape" }, Texts(dress, "DressHouse/ScrollPanel/Layout", "Label"));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Robe starts worn (hpos 1). Its slot opens the dress popup, and Setdown sends 3-11, whose
	/// reply returns Robe with hpos 0, which should clear the slot's icon.
	/// </summary>
	[Fact]
	public void DressPopupTakesOffTheWornDress()
	{
		Server server = TestGame.Start(Heroes + ", \"3-9\": { " + Ok + ", \"max\": 1, \"collection\": [], \"dressList\": [ "
			+ "{ \"etid\": 51, \"item_id\": 701, \"num\": 1, \"level\": 1, \"hpos\": 1 } ] }, "
			+ "\"3-11\": { " + Ok + ", \"dressList\": [ { \"etid\": 51, \"item_id\": 701, \"num\": 1, \"level\": 1, \"hpos\": 0 } ] }",
			HeroTables.Concat(new string[] { "XmlDress", Dress(701, "Robe", 2) }).ToArray());
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			Press(Rows(hero, "ListPanel/ListContent")[0].transform.Find("ButtonOperate").gameObject);
			GameObject dress = TestGame.WaitFor("City/anchorModule/Dress");
			TestGame.RunUntil(() => false, 0.2f);
			Assert.True(dress.transform.Find("DressForm/Center/DressItem/Icon").gameObject.activeSelf);
			Press(dress.transform.Find("DressForm/Center/DressItem").gameObject);
			TestGame.Shows("DressPopup(Clone)/DressInfo/Name", "Robe");
			Press(TestGame.Find("DressPopup(Clone)/ButtonGrid/Setdown"));

			TestGame.RunUntil(() => !dress.transform.Find("DressForm/Center/DressItem/Icon").gameObject.activeSelf);
			Assert.False(dress.transform.Find("DressForm/Center/DressItem/Icon").gameObject.activeSelf);
			// The take-off request names the dress by its etid 51.
			Assert.EndsWith("{\"etid\":51}", server.Received.Last(r => r.StartsWith("3-11 ")));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Strengthens the worn Robe twice in one popup. Each press waits for the button to enable
	/// again before the next.
	/// </summary>
	[Fact]
	public void DressStrengthenPlaysItsEffectsAndStrengthensAgain()
	{
		// The doubled braces are string.Format escapes for literal JSON braces, and {0} is the
		// dress level. This gives Robe at level 1 in 3-9 and at levels 2 and 3 in the two 3-22
		// replies.
		string dress = "{{ \"etid\": 51, \"item_id\": 701, \"num\": 1, \"level\": {0}, \"hpos\": 1 }}";
		// 3-22 maps to an array of two replies, which the test expects to be served in order: the
		// first press should show +2 and the second +3.
		Server server = TestGame.Start(Heroes + ", \"3-9\": { " + Ok + ", \"max\": 2, \"collection\": [], \"dressList\": [ " + string.Format(dress, 1)
			+ ", { \"etid\": 52, \"item_id\": 702, \"num\": 1, \"level\": 1, \"hpos\": 0 } ] }, "
			+ "\"3-22\": [ { " + Ok + ", \"dressList\": [ " + string.Format(dress, 2) + " ] }, { " + Ok + ", \"dressList\": [ " + string.Format(dress, 3) + " ] } ]",
			HeroTables.Concat(new string[] { "XmlDress", Dress(701, "Robe", 2).Replace(" />", " levelup_id=\"1\" />") + Dress(702, "Cape", 3),
				"XmlDressLevel", "<data id=\"1\"" + string.Concat(Enumerable.Range(1, 4).Select(i => " LV" + i + "=\"1,1," + i + "00|6,12201," + i + "\"")) + " />" }).ToArray());
		// Robe gains levelup_id 1 by replacing its closing tag, which links it to the
		// XmlDressLevel row whose LV1 to LV4 attributes the Range writes. For example, i = 2
		// writes LV2="1,1,200|6,12201,2".
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			Press(Rows(hero, "ListPanel/ListContent")[0].transform.Find("ButtonOperate").gameObject);
			GameObject module = TestGame.WaitFor("City/anchorModule/Dress");
			TestGame.RunUntil(() => false, 0.2f);
			Press(module.transform.Find("DressForm/Center/DressItem").gameObject);
			// Strengthen in the dress popup opens the strengthen popup under the Dress module,
			// where the level starts at +1.
			Press(TestGame.WaitFor("DressPopup(Clone)/ButtonGrid/Strengthen"));
			GameObject popup = TestGame.WaitFor("City/anchorModule/Dress/DressStrengthenPopup(Clone)");
			Shows(popup, "DressInfo/Level", "+1");
			// Each strengthen plays the hammer and the strengthen effects to their end, then shows the new level and frees the button.
			UIButton strengthen = popup.transform.Find("Strengthen").GetComponent<UIButton>();
			foreach (string level in new string[] { "+2", "+3" })
			{
				Press(strengthen.gameObject);
				Shows(popup, "DressInfo/Level", level);
				// Waiting for isEnabled keeps the second press from landing while the first one's
				// effects are still playing.
				TestGame.RunUntil(() => strengthen.isEnabled);
				Assert.True(strengthen.isEnabled);
			}
			// Exactly two 3-22 requests, each naming Robe by etid 51.
			Assert.Equal(2, server.Received.Count(r => r.StartsWith("3-22 ") && r.EndsWith("{\"etid\":51}")));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Opens Tactics with Wind in use and Fire idle, checks the carousel and the catalog, then
	/// strengthens Wind with gold and expects level 2 from the 31-10 reply.
	/// </summary>
	[Fact]
	public void TacticsShowsItsFormationsAndStrengthensOne()
	{
		// Tactics(61, 801, 1, 1) is Wind (fid 801) at level 1 and in use, and 62 is Fire, not in
		// use. The 31-10 reply raises Wind to level 2.
		Server server = TestGame.Start("\"31-1\": { " + Ok + ", \"fargmentList\": [], \"formList\": [ " + Tactics(61, 801, 1, 1) + ", " + Tactics(62, 802, 1, 0) + " ] }, "
			+ "\"31-10\": { " + Ok + ", \"formList\": [ " + Tactics(61, 801, 2, 1) + " ] }",
			"XmlFormation", Formation(801, "Wind") + Formation(802, "Fire"),
			"XmlHeroLevelUp", "<data id=\"1\" lv1=\"100\" lv2=\"200\" />", "XmlOpenConditions", OpenConditions);
		try
		{
			GameObject tactics = OpenModule("SubNavigations/Tactics");
			// The carousel centres the first formation, the active one.
			Shows(tactics, "Check/Bottom/Name/Label", "Wind");
			Assert.Equal(3, tactics.transform.Find("Check/Center/ScrollView/Content").GetComponentsInChildren<UITacticsBodyRender>().Length);
			// The catalog lists both.
			Press(tactics.transform.Find("Check/Top/BtnCatalog/Button").gameObject);
			// Both formations have quality 2, and both catalog frames are expected as
			// frame_color_2.
			Assert.Equal(new string[] { "frame_color_2", "frame_color_2" }, Rows(tactics, "Check/Top/BtnCatalog/TacticsCatalog(Clone)/Content/ScrollView/Layout")
				.Select(r => r.transform.Find("Color").GetComponent<UISprite>().spriteName).ToArray());
			Press(tactics.transform.Find("Check/Top/BtnCatalog/Button").gameObject);

			Press(tactics.transform.Find("Menu/TabStrengthen").gameObject);
			Shows(tactics, "Strengthen/Top/Attribute/Name", "Wind");
			// 0/100 is Wind's exp of 0 against lv1=100 of XmlHeroLevelUp; after the reply's level
			// 2, the same label should read 0/200 from lv2.
			Shows(tactics, "Strengthen/Bottom/Experience/ProgressBar/Label", "0/100");
			// Without fragments the strengthen is paid in gold.
			Press(tactics.transform.Find("Strengthen/Bottom/Nothing/GoldStrengthen").gameObject);

			Shows(tactics, "Strengthen/Bottom/Experience/ProgressBar/Label", "0/200");
			// Its effect plays to its end and is gone.
			Transform center = tactics.transform.Find("Strengthen/Center");
			// Any child of Center named EffectAnimation counts as the effect still playing.
			Func<bool> effect = () => Enumerable.Range(0, center.childCount).Any(i => center.GetChild(i).name == "EffectAnimation");
			TestGame.RunUntil(() => !effect());
			Assert.False(effect());
			// The strengthen request carries sn= and names the formation by tid 61, not by fid
			// 801.
			Assert.Contains("31-10 sn=", server.Received.Last(r => r.StartsWith("31-10 ")));
			Assert.Contains("\"tid\":61", server.Received.Last(r => r.StartsWith("31-10 ")));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	[Fact]
	public void AwakeOpensFromTheHeroPopupWithTheHerosAwakening()
	{
		// Sage (15) is a five-star +5 hero of level 70, as awakening needs.
		string sage = "{ \"htid\": 15, \"hero_id\": 4, \"hero_level\": 70, \"qua\": 5, \"num\": 1, \"is_on\": 1, \"relive_level\": 5, \"exp\": 0, \"awaken_lv\": 1, \"awaken_skill\": [], \"awaken_equip\": {} }";
		// The 2-14 reply returns the same Sage, so the Awake screen's +1 comes from awaken_lv 1.
		Server server = TestGame.Start("\"2-1\": { " + Ok + ", \"max\": 2, \"herolist\": [ " + sage + " ] }, \"2-14\": { " + Ok + ", \"heroinfo\": " + sage + " }",
			"XmlHero", "<data id=\"1\" name=\"Lead\" head_icon=\"h1\" quality=\"4\" /><data id=\"4\" name=\"Sage\" head_icon=\"h4\" quality=\"5\" level_exp=\"1\" value_exp=\"10\" awaken_line=\"1\" />",
			"XmlHeroLevelUp", "<data id=\"1\" lv1=\"100\" />",
			// Awakening to +2 takes a ring in the first slot and 100 silver.
			"XmlHeroAwaken", "<data id=\"1\" awaken_spend=\"2_15:1201:1\" special_spend=\"\" nomal_spend=\"2_9:99901:100\" add_baseskill=\"10\" add_awaken_skill=\"5,1|10,2|15,3\" />",
			"XmlHeroAwakenDirect", "<data id=\"1201\" name=\"Ring\" info=\"r\" quality=\"3\" add_attribute=\"1,10\" icon=\"r\" buy_price=\"50\" />",
			"XmlNumericBaseCell", "<data id=\"1\" display=\"HP\" num_type=\"1\" />");
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			// Row 0 is Sage, the only hero in this 2-1 reply.
			Press(Rows(hero, "ListPanel/ListContent")[0].transform.Find("Head/Icon").gameObject);
			Press(TestGame.WaitFor("HeroPopup(Clone)/Panel/BtnAwake"));

			GameObject awake = TestGame.WaitFor("City/anchorModule/Awake");
			Shows(awake, "AwakeCanvas/Bottom/AwakeTittle/Label", "[ff0000]覺醒 [00ff00]+1");
			// Opening Awake sends 2-14 with Sage's htid 15 as etid.
			Assert.EndsWith("{\"etid\":15}", server.Received.Last(r => r.StartsWith("2-14 ")));

			// The ring's slot opens its popup, which keeps what it shows.
			Press(awake.transform.Find("AwakeCanvas/Bottom/ItemCanvas/ItemSelect/Bg/Grid").GetChild(0).gameObject);
			TestGame.Shows("AwakeEquipPopup(Clone)/Background/Canvas/Equip/LabelName", "Ring");
			Assert.Single(TestGame.Find("AwakeEquipPopup(Clone)").GetComponents<AwakeEquipPopup>());
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Checks that the world tab starts on and that the tabs exclude each other, then sends hello
	/// on the world tab and expects the input cleared.
	/// </summary>
	[Fact]
	public void ChatSendsTheTypedMessageOnItsTab()
	{
		Server server = TestGame.Start("\"11-1\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }");
		try
		{
			GameObject chat = OpenModule("SubNavigations/Chat");
			// The world tab is on at open; the tabs exclude each other.
			Assert.True(chat.transform.Find("Form/TabMenu/TabWorld").GetComponent<UIToggle>().value);
			Press(chat.transform.Find("Form/TabMenu/TabFamily").gameObject);
			Assert.False(chat.transform.Find("Form/TabMenu/TabWorld").GetComponent<UIToggle>().value);
			Press(chat.transform.Find("Form/TabMenu/TabWorld").gameObject);
			Assert.False(chat.transform.Find("Form/TabMenu/TabFamily").GetComponent<UIToggle>().value);

			TestGame.Type(chat.transform.Find("Form/ChatInput").gameObject, "hello");
			Press(chat.transform.Find("Form/ButtonSend").gameObject);

			// Waits for the 11-1 request to arrive before reading it; the canned reply is a plain
			// success.
			TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("11-1 ")));
			// The body ends with playerId 10001, playerName Tester, channelId 0 on the world tab,
			// an empty specilId and the message, in this key order.
			Assert.EndsWith("{\"playerId\":10001,\"playerName\":\"Tester\",\"channelId\":0,\"specilId\":\"\",\"msg\":\"hello\"}", server.Received.Last(r => r.StartsWith("11-1 ")));
			Assert.Equal(string.Empty, chat.transform.Find("Form/ChatInput").GetComponent<UIInput>().value);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Turns music off in Setting and expects the toggle, the Music key in PlayerPrefs and
	/// AudioManager all to agree.
	/// </summary>
	[Fact]
	public void SettingKeepsTheMusicSwitchedOff()
	{
		Server server = TestGame.Start();
		try
		{
			TestGame.EnterCity();
			GameObject setting = TestGame.OpenFromCity("AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/Setting");
			TestGame.RunUntil(() => false, 0.2f);
			UIToggle music = setting.transform.Find("ScrollView/Grid/Music/Toggle").GetComponent<UIToggle>();
			Assert.True(music.value);
			Press(music.gameObject);

			Assert.False(music.value);
			// Because GetInt's default is 1, a missing key would fail this check; only a stored 0
			// passes.
			Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
			Assert.False(AudioManager.GetInstance().IsMusic);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Opens SharePopup directly with a close handler and expects the handler to run and the popup
	/// to leave.
	/// </summary>
	[Fact]
	public void SharePopupTellsItsCallerWhenClosed()
	{
		// The empty first argument adds no canned replies. The XmlSNSShare row with id 1 gives the
		// text format {0}: {1}.
		Server server = TestGame.Start("", "XmlSNSShare", "<data id=\"1\" gameid=\"0\" type=\"1\" push_desc=\"{0}: {1}\" />");
		try
		{
			TestGame.EnterCity();
			// As Setting's share button opens it, with a close handler.
			bool closed = false;
			// Id 1 selects that XmlSNSShare row; the handler only sets closed.
			SharePopup.Show(1, "", data => closed = true);
			// The format's {0} and {1} are expected to come out as Local and Tester.
			TestGame.Shows("SharePopup(Clone)/LabelPanel/ScrollView/ShareLabel", "Local: Tester");
			Press(TestGame.WaitFor("SharePopup(Clone)/Close"));

			Assert.True(closed);
			Assert.Null(TestGame.Find("SharePopup(Clone)"));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Seeds a two-entry blacklist in PlayerPrefs before entering the City, removes the first entry
	/// after confirming, and checks both the shown list and ChatModel.
	/// </summary>
	[Fact]
	public void BlackuserRemovesAPlayerOnYes()
	{
		Server server = TestGame.Start();
		try
		{
			// The blacklist that the chat kept for server 1 and player 10001.
			PlayerPrefs.SetString("1-10001-b", "20001,Foe|20002,Pest");
			TestGame.EnterCity();
			TestGame.OpenFromCity("AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/Other");
			Press(TestGame.WaitFor("City/anchorModule/Other/Center/Navigation/Blackuser"));
			GameObject black = TestGame.WaitFor("City/anchorModule/Blackuser");
			// Names are expected in the stored order, Foe then Pest.
			Assert.Equal(new string[] { "Foe", "Pest" }, Texts(black, "Center/ScrollView/Layout", "Label"));

			Press(Rows(black, "Center/ScrollView/Layout")[0].transform.Find("Remove").gameObject);
			TestGame.Shows("Alert(Clone)/uiText", "是否將Foe在黑名單中移除？");
			Press(TestGame.Find("Alert(Clone)/yesButton"));

			Assert.Equal(new string[] { "Pest" }, Texts(black, "Center/ScrollView/Layout", "Label"));
			// GetBlackUser returning null for 20001 shows that the model changed, not only the
			// list.
			Assert.Null(ModelManager.GetModel<ChatModel>().GetBlackUser("20001"));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Lights Fate's level 1 ball, then the level 2 ball, with the star count falling from 30 to 20
	/// to 10 across the replies.
	/// </summary>
	[Fact]
	public void FateLightsTheBallOfItsLevel()
	{
		// 5-1 opens at fate level 1 with 30 stars. 5-2 maps to two replies served in order, level
		// 2 with 20 stars and level 3 with 10, which matches star_cost 10 per light. The Range
		// writes eight XmlFate rows, F1 to F8, with identical costs.
		Server server = TestGame.Start(Heroes + ", \"5-1\": { " + Ok + ", \"fate_level\": 1, \"star\": 30 }, "
			+ "\"5-2\": [ { " + Ok + ", \"fate_level\": 2, \"star\": 20 }, { " + Ok + ", \"fate_level\": 3, \"star\": 10 } ]",
			new string[] { "XmlFate", string.Concat(Enumerable.Range(1, 8).Select(i => "<data fate_level=\"" + i + "\" name=\"F" + i + "\" fate_icon=\"f\" star_cost=\"10\""
				+ " coins_cost=\"100\" fate_supply_c=\"1,100\" />")) }.Concat(HeroTables).ToArray());
		try
		{
			// Training's list opens Fate.
			GameObject training = OpenModule("Navigations/Training");
			GameObject[] rows = Rows(training, "ScrollView/ListContent");
			// Training's list is expected to have one more row when Config.Awaken is set; row 1 is
			// Fate.
			Assert.Equal(Config.Awaken ? 10 : 9, rows.Length);
			Press(rows[1].transform.Find("Image").gameObject);
			GameObject fate = TestGame.WaitFor("City/anchorModule/Fate");
			Shows(fate, "Costs/Stars/StarsValue", "X30");
			// The overlay is off before the first light, so the ball can take the press.
			Assert.False(fate.transform.Find("Overlay/Overlay").gameObject.activeSelf);

			// Balls are found by ball_id in their FateBallValue data rather than by their position
			// in the hierarchy.
			GameObject ball = fate.GetComponentsInChildren<UIFateBallItemRenderer>().First(b => ((FateBallValue)b.Data).ball_id == 1).gameObject;
			Press(ball);

			Shows(fate, "Costs/Stars/StarsValue", "X20");
			// The star effect ends, the balls turn and the overlay goes: the next level's ball can be lit.
			GameObject overlay = fate.transform.Find("Overlay/Overlay").gameObject;
			TestGame.RunUntil(() => !overlay.activeSelf);
			Assert.False(overlay.activeSelf);
			Press(fate.GetComponentsInChildren<UIFateBallItemRenderer>().First(b => ((FateBallValue)b.Data).ball_id == 2).gameObject);
			Shows(fate, "Costs/Stars/StarsValue", "X10");
			// Two 5-2 requests, one per lit ball.
			Assert.Equal(2, server.Received.Count(r => r.StartsWith("5-2 ")));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// With only two XmlFate rows and the player at level 2, lighting ball 2 reaches level 3, which
	/// has no row, yet the overlay must still clear.
	/// </summary>
	[Fact]
	public void FateLightingItsLastBallFreesTheScreen()
	{
		Server server = TestGame.Start(Heroes + ", \"5-1\": { " + Ok + ", \"fate_level\": 2, \"star\": 30 }, \"5-2\": { " + Ok + ", \"fate_level\": 3, \"star\": 20 }",
			new string[] { "XmlFate", string.Concat(Enumerable.Range(1, 2).Select(i => "<data fate_level=\"" + i + "\" name=\"F" + i + "\" fate_icon=\"f\" star_cost=\"10\""
				+ " coins_cost=\"100\" fate_supply_c=\"1,100\" />")) }.Concat(HeroTables).ToArray());
		try
		{
			GameObject training = OpenModule("Navigations/Training");
			Press(Rows(training, "ScrollView/ListContent")[1].transform.Find("Image").gameObject);
			GameObject fate = TestGame.WaitFor("City/anchorModule/Fate");
			Press(fate.GetComponentsInChildren<UIFateBallItemRenderer>().First(b => ((FateBallValue)b.Data).ball_id == 2).gameObject);
			Shows(fate, "Costs/Stars/StarsValue", "X20");
			// The star effect of the last ball ends; the overlay goes although no ball turns.
			GameObject overlay = fate.transform.Find("Overlay/Overlay").gameObject;
			TestGame.RunUntil(() => !overlay.activeSelf);
			Assert.False(overlay.activeSelf);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// The 6-1 reply starts Genuine with one item, etid 7, and the draw's 6-2 reply adds etid 8, so
	/// the layout should grow from one row to two, with the request asking for num 1.
	/// </summary>
	[Fact]
	public void GenuineDrawsIntoItsList()
	{
		// XmlZhenqiChoose supplies the draw's row, and XmlZhenqi the two items 501 and 502 that
		// the listvo entries point to by item_id.
		Server server = TestGame.Start(
			"\"6-1\": { " + Ok + ", \"cur_star\": 1, \"gold\": 150, \"status\": 1, \"listvo\": [ { \"etid\": 7, \"item_id\": 501 } ] }, "
			+ "\"6-2\": { " + Ok + ", \"cur_star\": 1, \"listvo\": [ { \"etid\": 8, \"item_id\": 502 } ] }",
			"XmlZhenqiChoose", "<data id=\"1\" quality=\"2\" zhenqi_cost=\"20\" />",
			"XmlZhenqi", "<data id=\"501\" name=\"A\" head_icon=\"zq_1\" quality=\"2\" /><data id=\"502\" name=\"B\" head_icon=\"zq_2\" quality=\"3\" />");
		try
		{
			GameObject genuine = OpenModule("SubNavigations/Genuine");
			Assert.Single(Rows(genuine, "GenuineGet/pnlGernuine/Layout"));
			Press(genuine.transform.Find("GenuineGet/GenuineCtrl/BtnGenuine").gameObject);

			TestGame.RunUntil(() => Rows(genuine, "GenuineGet/pnlGernuine/Layout").Length == 2);
			Assert.Equal(2, Rows(genuine, "GenuineGet/pnlGernuine/Layout").Length);
			Assert.EndsWith("{\"num\":1}", server.Received.Last(r => r.StartsWith("6-2 ")));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Lists two linkage skills on the strengthen tab and raises Sword from level 1 to level 2
	/// through its popup.
	/// </summary>
	[Fact]
	public void LinkageStrengthensASkillOfItsList()
	{
		// Bow (902) sits at level 3 of limit 3 and Sword (901) at 1 of 5; the 37-3 reply returns
		// Sword at level 2.
		Server server = TestGame.Start("\"37-1\": { " + Ok + ", \"list\": [ { \"id\": 901, \"lv\": 1, \"st\": 1, \"pos\": 1 }, { \"id\": 902, \"lv\": 3, \"st\": 1, \"pos\": 2 } ] }, "
			+ "\"37-3\": { " + Ok + ", \"list\": [ { \"id\": 901, \"lv\": 2, \"st\": 1, \"pos\": 1 } ] }",
			"XmlLinkage", Linkage(901, "Sword", 5) + Linkage(902, "Bow", 3), "XmlResourceBaseCell", "<data id=\"5\" name=\"Seyen\" quality=\"2\" head_icon=\"s\" />");
		try
		{
			GameObject linkage = OpenModule("SubNavigations/Linkage");
			Press(linkage.transform.Find("Top/Style1/TabStrengthen").gameObject);
			GameObject[] rows = Rows(linkage, "ScrollView/Layout");
			// Each name shows the level against its limit, Bow's full 3/3 in green and Sword's 1/5
			// in yellow. The test expects Bow listed first even though the reply lists Sword
			// first.
			Assert.Equal(new string[] { "[00A8FF]Bow[-]  [00ff00](3/3)[-]", "[00A8FF]Sword[-]  [ffff00](1/5)[-]" }, Texts(linkage, "ScrollView/Layout", "Name"));
			// rows[1] is therefore Sword, the skill below its limit.
			Press(rows[1].transform.Find("Button").gameObject);
			Press(TestGame.WaitFor("City/anchorModule/Linkage/LinkageStrengthenPopup(Clone)/Confirm"));

			Shows(rows[1], "Head/Level/Label", "2");
			// The strengthen request names the skill by id 901.
			Assert.EndsWith("{\"id\":901}", server.Received.Last(r => r.StartsWith("37-3 ")));
			// The popup's level-up effect plays to its end and hides.
			Transform effect = TestGame.WaitFor("City/anchorModule/Linkage/LinkageStrengthenPopup(Clone)").transform.Find("Head2/Effect");
			TestGame.RunUntil(() => !effect.gameObject.activeSelf);
			Assert.False(effect.gameObject.activeSelf);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	private static string Linkage(int id, string name, int limit)
	{
		// Builds one XmlLinkage row. limit becomes level_limit, the cap shown after the slash in
		// the list, and the icon is l followed by the id.
		return "<data id=\"" + id + "\" name=\"" + name + "\" icon=\"l" + id + "\" quality=\"3\" level_limit=\"" + limit + "\" info=\"up\" addition_pre=\"1,1,10\""
			+ " levelup_cost=\"2,9:5:100\" levelup_coins=\"1,100|2,200\" />";
	}

	// The client checks of the Hero screen and its popups, each with its message.
	[Fact]
	public void HeroChecksSayWhatIsMissing()
	{
		// 300 slots is the most that can be bought.
		Server server = TestGame.Start(Heroes.Replace("\"max\": 4", "\"max\": 300")
			+ ", \"2-10\": { \"actionResult\": { \"status\": 0, \"result\": 0, \"msg\": \"銀幣不足\" } }", HeroTables);
		try
		{
			GameObject hero = OpenModule("SubNavigations/Hero");
			// Rows are read once and reused: row 0 is Lead, row 1 Alpha and row 3 Beta, as in the
			// tests above.
			GameObject[] rows = Rows(hero, "ListPanel/ListContent");
			// With max at 300, the expand check refuses before any confirm alert or 3-8 request.
			Press(hero.transform.Find("Menu/ButtonExpand").gameObject);
			AssertAlerted("攜帶數量已達上限，無法繼續購買");

			// Beta is a two-star spare hero.
			Press(rows[3].transform.Find("ButtonRelive").gameObject);
			AssertAlerted("此夥伴不能進階");
			// No spare copy of Lead is there for its relive.
			Press(rows[0].transform.Find("ButtonRelive").gameObject);
			Press(TestGame.WaitFor("HeroRelivePopup(Clone)/Border/Bottom/Relive"));
			AssertAlerted("材料不足");
			// Hide, called statically, closes the relive popup before the next check.
			HeroRelivePopup.Hide();

			Press(rows[1].transform.Find("ButtonOperate").gameObject);
			// Strengthening with empty material slots is refused on the client.
			Press(TestGame.WaitFor("HeroStrengthenPopup(Clone)/Border/Bottom/HeroStrengthen"));
			AssertAlerted("請選擇作為強化材料的卡牌");
			// With materials added the server's refusal is shown.
			Press(TestGame.Find("HeroStrengthenPopup(Clone)/Border/Bottom/HeroAutoAdd"));
			// HeroAutoAdd fills the slots, so this press reaches the server. Its 2-10 reply has
			// result 0, and its msg is expected as the alert.
			Press(TestGame.Find("HeroStrengthenPopup(Clone)/Border/Bottom/HeroStrengthen"));
			AssertAlerted("銀幣不足");
			HeroStrengthenPopup.Hide();

			Press(rows[0].transform.Find("Head/Icon").gameObject);
			Press(TestGame.WaitFor("HeroPopup(Clone)/Panel/BtnAwake"));
			// Lead is level 2 with relive 0 and quality 4, short of the awakening conditions, so
			// the popup alerts instead of opening Awake.
			AssertAlerted("5星夥伴，且達到70級以及進階+5才可進行覺醒");
			// 2-10 is left out because the second strengthen press did reach the server; the other
			// three commands must never be sent.
			Assert.DoesNotContain(server.Received, r => r.StartsWith("3-8 ") || r.StartsWith("2-9 ") || r.StartsWith("2-14 "));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Sends first with an empty input, then on the private tab with a message but no target, and
	/// expects the client to refuse each.
	/// </summary>
	[Fact]
	public void ChatChecksTheMessageAndThePrivateTarget()
	{
		Server server = TestGame.Start();
		try
		{
			GameObject chat = OpenModule("SubNavigations/Chat");
			Press(chat.transform.Find("Form/ButtonSend").gameObject);
			AssertAlerted("請說點什麼");

			Press(chat.transform.Find("Form/TabMenu/TabPrivate").gameObject);
			TestGame.Type(chat.transform.Find("Form/ChatInput").gameObject, "hello");
			Press(chat.transform.Find("Form/ButtonSend").gameObject);
			AssertAlerted("請輸入私聊物件!");
			// Neither attempt may produce an 11-1 request.
			Assert.DoesNotContain(server.Received, r => r.StartsWith("11-1 "));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// A single formation with is_on 0 means none is in use, so the strengthen tab refuses and the
	/// screen stays on the check tab.
	/// </summary>
	[Fact]
	public void TacticsStrengthenNeedsAFormationInUse()
	{
		Server server = TestGame.Start("\"31-1\": { " + Ok + ", \"fargmentList\": [], \"formList\": [ { \"tid\": 61, \"fid\": 801, \"level\": 1, \"exp\": 0, \"combine\": 0, \"is_on\": 0 } ] }",
			"XmlFormation", Formation(801, "Wind"), "XmlOpenConditions", OpenConditions);
		try
		{
			GameObject tactics = OpenModule("SubNavigations/Tactics");
			Press(tactics.transform.Find("Menu/TabStrengthen").gameObject);

			AssertAlerted("請先啟用一個陣法!");
			Assert.True(tactics.transform.Find("Menu/TabCheck").GetComponent<UIToggle>().value);
			Assert.True(tactics.transform.Find("Check").gameObject.activeSelf);
			Assert.False(tactics.transform.Find("Strengthen").gameObject.activeSelf);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	// A trial above the player's level stays shut, and Fate shows the failure of its light.
	[Fact]
	public void TrainingLockAndFateFailureShowTheirMessages()
	{
		// Fate starts at level 1 with 5 stars against a star_cost of 10, and the 5-2 reply refuses
		// with result 0 and its msg.
		Server server = TestGame.Start(Heroes + ", \"5-1\": { " + Ok + ", \"fate_level\": 1, \"star\": 5 }, "
			+ "\"5-2\": { \"actionResult\": { \"status\": 0, \"result\": 0, \"msg\": \"星數不足\" } }",
			new string[] { "XmlFate", "<data fate_level=\"1\" name=\"F1\" fate_icon=\"f\" star_cost=\"10\" coins_cost=\"100\" fate_supply_c=\"1,100\" />" }.Concat(HeroTables).ToArray());
		try
		{
			GameObject training = OpenModule("Navigations/Training");
			GameObject[] rows = Rows(training, "ScrollView/ListContent");
			// The sample world opens TreasureStone, the last trial, at level 40: its row shows the
			// lock, and Fate's row, open at the player's level, none.
			Assert.True(rows[rows.Length - 1].transform.Find("Image/Locker").gameObject.activeSelf);
			Assert.False(rows[1].transform.Find("Image/Locker").gameObject.activeSelf);
			// Pressing the locked row only alerts, and no TreasureStone module appears under
			// anchorModule.
			Press(rows[rows.Length - 1].transform.Find("Image").gameObject);
			AssertAlerted("等級40開放");
			Assert.Null(TestGame.Find("City/anchorModule/TreasureStone"));

			Press(rows[1].transform.Find("Image").gameObject);
			GameObject fate = TestGame.WaitFor("City/anchorModule/Fate");
			Shows(fate, "Costs/Stars/StarsValue", "X5");
			Press(fate.GetComponentsInChildren<UIFateBallItemRenderer>().First(b => ((FateBallValue)b.Data).ball_id == 1).gameObject);
			// The alert shows the text of the reply's msg.
			AssertAlerted("星數不足");
			// The overlay that held the screen during the request is gone.
			Assert.False(fate.transform.Find("Overlay/Overlay").gameObject.activeSelf);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	/// <summary>
	/// Seeds one blacklist entry. Answering no closes the alert, and both the list and ChatModel
	/// keep Foe.
	/// </summary>
	[Fact]
	public void BlackuserKeepsThePlayerOnNo()
	{
		Server server = TestGame.Start();
		try
		{
			// Written before EnterCity, as in the removal test, with a single id,name pair.
			PlayerPrefs.SetString("1-10001-b", "20001,Foe");
			TestGame.EnterCity();
			TestGame.OpenFromCity("AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/Other");
			Press(TestGame.WaitFor("City/anchorModule/Other/Center/Navigation/Blackuser"));
			GameObject black = TestGame.WaitFor("City/anchorModule/Blackuser");
			Press(Rows(black, "Center/ScrollView/Layout")[0].transform.Find("Remove").gameObject);
			Press(TestGame.WaitFor("Alert(Clone)/noButton"));

			Assert.Null(TestGame.Find("Alert(Clone)"));
			Assert.Equal(new string[] { "Foe" }, Texts(black, "Center/ScrollView/Layout", "Label"));
			Assert.NotNull(ModelManager.GetModel<ChatModel>().GetBlackUser("20001"));
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	private static string Dress(int id, string name, int quality)
	{
		// Builds one XmlDress row from id, name and quality; the icon is d plus the id, and gender
		// and every growth field are fixed, so dresses differ only in id, name and quality.
		return "<data id=\"" + id + "\" name=\"" + name + "\" head_icon=\"d" + id + "\" quality=\"" + quality + "\" gender=\"1\" grow_hp=\"1\" grow_attack=\"1\""
			+ " grow_physical_defend=\"1\" grow_magic_defend=\"1\" grow_final_damage=\"0\" grow_final_immune=\"0\" />";
	}

	private static string Tactics(int tid, int fid, int level, int isOn)
	{
		// Builds one formList entry with exp 0 and combine 1 fixed; isOn 1 marks the formation in
		// use, as the strengthen check requires.
		return "{ \"tid\": " + tid + ", \"fid\": " + fid + ", \"level\": " + level + ", \"exp\": 0, \"combine\": 1, \"is_on\": " + isOn + " }";
	}

	private static string Formation(int id, string name)
	{
		// Builds one XmlFormation row; the fixed quality 2 is what the catalog test expects as
		// frame_color_2, and max_level and levelup_exp are also fixed.
		return "<data id=\"" + id + "\" name=\"" + name + "\" body_img=\"f" + id + "\" swing_type=\"1,1\" quality=\"2\" max_level=\"10\" levelup_exp=\"1\""
			+ " formation_type=\"A\" formation_att=\"1:1\" fragment_nums=\"5\" />";
	}

	// Enters the City and opens the module by its navigation button under AnchorBottom.
	private static GameObject OpenModule(string button)
	{
		// EnterCity runs first, so OpenModule works from a fresh start, and the button path is
		// taken under AnchorBottom.
		TestGame.EnterCity();
		GameObject module = TestGame.OpenFromCity("AnchorBottom/" + button);
		// Its parts start in the next frames.
		TestGame.RunUntil(() => false, 0.2f);
		return module;
	}

	// The active rows of a list under the node, once it has any.
	private static GameObject[] Rows(GameObject under, string list)
	{
		// The list path must resolve under the node. The lambda re-reads the children on each
		// call, so rows added or hidden later are seen.
		Transform content = under.transform.Find(list);
		Func<GameObject[]> rows = () => Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).gameObject).Where(go => go.activeSelf).ToArray();
		// Only active children count, so hidden children do not make the list look filled.
		TestGame.RunUntil(() => rows().Length > 0);
		// The rows start and show their data in the next frames.
		TestGame.RunUntil(() => false, 0.2f);
		// The rows are collected again after the pause, since rows may have been added or hidden
		// in the meantime.
		return rows();
	}

	// The texts of the labels of that name in the rows of a list.
	private static string[] Texts(GameObject under, string list, string label)
	{
		// GetComponentsInChildren skips inactive labels by default. Matching is by GameObject
		// name, so a row with several labels of that name yields several texts.
		return Rows(under, list).SelectMany(row => row.GetComponentsInChildren<UILabel>()).Where(l => l.name == label).Select(l => l.text).ToArray();
	}

	// A click, and the frames in which what it opens starts.
	private static void Press(GameObject go)
	{
		// Every press is followed by 0.2 of running, so callers can look up what the click opened
		// right away.
		TestGame.Click(go);
		TestGame.RunUntil(() => false, 0.2f);
	}

	// A LabelAlert shows the text.
	private static void AssertAlerted(string text)
	{
		// Looks only under the first UIRoot in UIRoot.list and matches the label text exactly.
		Func<bool> shown = () => UIRoot.list[0].GetComponentsInChildren<LabelAlert>().Any(a => a.label.text == text);
		TestGame.RunUntil(shown);
		// The message names the missing text when the wait ends without a match.
		Assert.True(shown(), "no LabelAlert " + text);
	}

	private static void Shows(GameObject under, string path, string text)
	{
		// The label is looked up once; the wait then polls its text until it equals the expected
		// value.
		UILabel label = under.transform.Find(path).GetComponent<UILabel>();
		TestGame.RunUntil(() => label.text == text);
		// Repeating the check as Assert.Equal makes a failure report both the expected and the
		// shown text.
		Assert.Equal(text, label.text);
	}

}
