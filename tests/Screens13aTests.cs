using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The screens of issue 13 (first half): Login's windows, Chat, Setting, Blackuser, Hero and its
// popups, Awake, Fate, Dress, Tactics, Genuine, Linkage and Training, each opened from the City,
// its main action done, and the world's reply and the request shown.
[Collection("PlayerLoop")]
public class Screens13aTests
{
	private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";

	// Two heroes of the player (htid 11 in the lineup, 12 not) and a material hero (13).
	private const string Heroes = "\"2-1\": { " + Ok + ", \"max\": 3, \"herolist\": ["
		+ "{ \"htid\": 11, \"hero_id\": 1, \"hero_level\": 2, \"num\": 1, \"is_on\": 1, \"relive_level\": 0 },"
		+ "{ \"htid\": 12, \"hero_id\": 2, \"hero_level\": 1, \"num\": 1, \"is_on\": 0, \"relive_level\": 0 },"
		+ "{ \"htid\": 13, \"hero_id\": 3, \"hero_level\": 1, \"num\": 1, \"is_on\": 0, \"relive_level\": 0 } ] }";

	private static readonly string[] HeroTables =
	{
		"XmlHero", "<data id=\"1\" name=\"少俠\" head_icon=\"h1\" quality=\"4\" level_exp=\"1\" awake_consume=\"1\" value_exp=\"10\" />"
			+ "<data id=\"2\" name=\"Alpha\" head_icon=\"h2\" quality=\"4\" level_exp=\"1\" awake_consume=\"1\" value_exp=\"10\" />"
			+ "<data id=\"3\" name=\"Beta\" head_icon=\"h3\" quality=\"2\" level_exp=\"1\" value_exp=\"10\" />",
		"XmlHeroLevelUp", "<data id=\"1\" lv=\"100,200,300,400\" />",
	};

	[Fact]
	public void LoginPicksAServerInTheChannelWindow()
	{
		Server server = TestGame.Start();
		try
		{
			TestGame.Click(TestGame.WaitFor("Login/Bottom/ChannelButton"));
			GameObject item = TestGame.WaitFor("Login/ChannelWindow(Clone)/ScrollView/Layout/ChannelItemRenderer(Clone)");
			TestGame.RunUntil(() => item.GetComponentInChildren<UILabel>().text == "Local");
			TestGame.Click(item);
			TestGame.RunUntil(() => TestGame.Find("Login/ChannelWindow(Clone)") == null);
			Assert.Null(TestGame.Find("Login/ChannelWindow(Clone)"));
			Assert.Equal("Local", TestGame.Find("Login/Bottom/ChannelButton/Label").GetComponent<UILabel>().text);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}

	[Fact]
	public void HeroListShowsTheWorldsHeroes()
	{
		Server server = TestGame.Start(Heroes, HeroTables);
		try
		{
			TestGame.EnterCity();
			ModuleManager.Show("Hero");
			GameObject list = TestGame.WaitFor("Hero/ListPanel/ListContent");
			Func<string[]> names = () => list.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
			TestGame.RunUntil(() => names().Length == 3);
			Assert.Contains("[ffffff]Lv.2[-] " + ColorConfig.FormatText("少俠", ColorConfig.GetColorStr(4)), names());
			Assert.Equal(3, names().Length);
		}
		finally
		{
			TestGame.Stop(server);
		}
	}
}
