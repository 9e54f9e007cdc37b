using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The games of the Activity, Training and MoreActivity lists, the City's Dragon and the family's
// GrabPearl, each opened as a user opens it, against a world of the test's own: the main action's
// request and what the screen shows of the reply, then the client checks and failure replies that
// the games rest on.
[Collection("PlayerLoop")]
public class GamesTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string City = "City/anchorModule/";

    // The server with the sample world and these replies and tables, in the City; then the test.
    private static void Play(string replies, string[] tables, Action<Server> test)
    {
        Server server = TestGame.Start(replies, tables);
        try
        {
            TestGame.EnterCity();
            GameObject city = TestGame.WaitFor("City");
            TestGame.RunUntil(() => ModuleManager.City == city);
            test(server);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // A list module of the City (Activity, Training) and in it the item whose image shows the game.
    private static void Open(string button, string game)
    {
        GameObject module = TestGame.OpenFromCity(button);
        Transform list = TestGame.WaitFor(City + module.name + "/ScrollView/ListContent").transform;
        Func<UISprite> image = () => Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Image").GetComponent<UISprite>()).FirstOrDefault(s => s.spriteName == game);
        TestGame.RunUntil(() => image() != null);
        TestGame.Click(image().gameObject);
        TestGame.WaitFor(City + game);
    }

    // MoreActivity from the City's button with EatFruit (1), Wishing (9) and LuckyPlate (24) on
    // its list; it shows the first, then the n-th of the list.
    private static void OpenMore(int n)
    {
        TestGame.OpenFromCity("AnchorTop/SubNavigations/MoreActivity");
        TestGame.Click(Item(City + "MoreActivity/Top/ScrollView/ListContent", n).gameObject);
    }

    private static readonly int[] MoreIds = { 1, 9, 24 };

    private static string MoreReplies(string replies)
    {
        return "\"24-12\": { " + Ok + ", \"active\": [ " + string.Join(", ", MoreIds.Select(id => "{ \"id\": " + id + ", \"active\": 1, \"ctype\": 0, \"seri\": " + id + " }")) + " ] }, " + replies;
    }

    private static readonly string[] MoreTables =
    {
        "XmlHuodongHeroShow", string.Concat(MoreIds.Select(id => "<data id=\"" + (id + 100) + "\" name=\"A\" huodongid=\"" + id + "\" show=\"\" gift=\"\" realid=\"" + id + "\" />"))
    };

    // The sample world's open conditions with these rows added.
    private static string[] Conditions(string rows)
    {
        string sample = File.ReadAllText(Path.Combine(Folder(), "stubs", "GameServer", "xml", "XmlOpenConditions.xml"));
        int start = sample.IndexOf("<root>") + 6;
        return new string[] { "XmlOpenConditions", sample.Substring(start, sample.IndexOf("</root>") - start) + rows };
    }

    private static string Folder()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }

    private static void Shows(string path, string text)
    {
        UILabel label = TestGame.WaitFor(path).GetComponent<UILabel>();
        TestGame.RunUntil(() => label.text == text);
        Assert.Equal(text, label.text);
    }

    // A floating message of LabelAlert (an earlier one may still be shown).
    private static void Alerted(string text)
    {
        Transform root = UIRoot.list[0].transform;
        Func<bool> shown = () => Enumerable.Range(0, root.childCount).Select(root.GetChild)
            .Any(c => c.name == "LabelAlert(Clone)" && c.gameObject.activeSelf && c.Find("label").GetComponent<UILabel>().text == text);
        TestGame.RunUntil(shown);
        Assert.True(shown(), text + " is not shown");
    }

    // The request line that the server received: "dest-cmd sn=N args", args as JSON.
    private static void Sent(Server server, string command, string args)
    {
        Func<bool> found = () => { lock (server.Received) { return server.Received.Any(l => l.StartsWith(command + " ") && l.EndsWith(" " + args)); } };
        TestGame.RunUntil(found);
        Assert.True(found(), command + " " + args + " was not sent");
    }

    // The n-th item (from 0) under path.
    private static Transform Item(string path, int n)
    {
        GameObject list = TestGame.WaitFor(path);
        TestGame.RunUntil(() => list.transform.childCount > n);
        return list.transform.GetChild(n);
    }

    private static void Click(string path)
    {
        TestGame.Click(TestGame.WaitFor(path));
    }

    #region Activity: SnatchTreasure, Copper, MatchMagical

    private const string Snatch = City + "SnatchTreasure/Treasure/";

    // Two horses: A lacks its fragment 6002, B has all of its.
    private const string SnatchWorld = "\"16-1\": { " + Ok + ", \"times\": 0, \"num\": 2, \"fragment\": [ "
        + "{ \"treaid\": 5001, \"tpye\": 1, \"frag\": [ { \"item_id\": 6001, \"num\": 1 }, { \"item_id\": 6002, \"num\": 0 }, { \"item_id\": 6003, \"num\": 1 } ] }, "
        + "{ \"treaid\": 5002, \"tpye\": 1, \"frag\": [ { \"item_id\": 6004, \"num\": 1 }, { \"item_id\": 6005, \"num\": 1 }, { \"item_id\": 6006, \"num\": 1 } ] } ] }";

    private static readonly string[] SnatchTables = Conditions("<data id=\"SnatchTreasure\" name=\"S\" open_point=\"1\" point_out=\"\" point_out_desc=\"\" guide_step=\"0\" />").Concat(new string[]
    {
        "XmlItemTreasure", "<data id=\"5001\" name=\"Horse A\" quality=\"2\" body_img=\"a\" head_icon=\"a\" minor_type=\"5\" /><data id=\"5002\" name=\"Horse B\" quality=\"3\" body_img=\"b\" head_icon=\"b\" minor_type=\"5\" />",
        "XmlItemTreasureFragment", string.Concat(Enumerable.Range(6001, 6).Select(id => "<data id=\"" + id + "\" name=\"F" + id + "\" />"))
    }).ToArray();

    [Fact]
    public void SnatchTreasureSeeksTheMissingFragmentAndBuysProtection()
    {
        Play(SnatchWorld + ", \"16-4\": { " + Ok + ", \"num\": 1, \"times\": 3600 }", SnatchTables, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "SnatchTreasure");
            Shows(Snatch + "TreasureBody/Body1/treasureName", "[00ff00]Horse A[-]");
            Assert.True(TestGame.Find(Snatch + "Top/TabHorse").GetComponent<UIToggle>().value);
            Assert.Null(TestGame.Find(Snatch + "PartInfo"));
            // The missing fragment asks for those who hold it.
            Click(Snatch + "TreasureBody/Body1/frag1");
            Sent(server, "16-2", "{\"fragmentid\":6002}");
            Click(Snatch + "Top/NoWar");
            Shows(Snatch + "NoWarChoose/HaveMedalNumber", "[00FF00]當前擁有:2[-]個");
            Click(Snatch + "NoWarChoose/UseNoWarMedal");
            Sent(server, "16-4", "{\"way\":1}");
            Shows(Snatch + "NoWarChoose/HaveMedalNumber", "[00FF00]當前擁有:1[-]個");
            Shows(Snatch + "NoWarTime", "01:00:00");
        });
    }

    [Fact]
    public void SnatchTreasuresOneKeySnatchOpensAtLevel35()
    {
        Play(SnatchWorld, SnatchTables, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "SnatchTreasure");
            // Horse A, which lacks a fragment, offers the one-key snatch.
            Click(Snatch + "TreasuretList/ScrollView/SnatchTreasureHeadItemRenderer(Clone)[1]");
            Click(Snatch + "Bottom/OneKeySnatch");
            Alerted("玩家等級達到35時開啟");
        });
    }

    private const string CopperWorld = "\"30-1\": { " + Ok + ", \"selfinfo\": [ { \"region_id\": 1, \"page_id\": 1, \"page_pos\": 2, \"end_time\": 600, \"type\": 2 } ], "
        + "\"pageinfo\": [ { \"region_id\": 1, \"page_id\": 1, \"page_pos\": 1, \"end_time\": 900, \"nickname\": \"Rival\", \"family_name\": \"Clan\", \"level\": 12, \"cuser_id\": 9, \"type\": 1 } ] }";

    private static readonly string[] CopperTables =
    {
        "XmlPeentoPage", "<data id=\"1\" page_position=\"1_1,2,3|2_1,2,3\" gold_consume=\"1,99904,2\" special_consume=\"1,99902,20\" /><data id=\"2\" page_position=\"1_2,3,4\" gold_consume=\"1,99904,2\" special_consume=\"1,99902,20\" /><data id=\"3\" page_position=\"1_4,5,6\" gold_consume=\"1,99904,4|1,99902,10\" special_consume=\"1,99902,20\" />",
        "XmlPeento", "<data id=\"1\" base_output=\"10\" base_time=\"4\" info=\"Field 1\" /><data id=\"2\" base_output=\"20\" base_time=\"4\" info=\"Field 2\" /><data id=\"3\" base_output=\"30\" base_time=\"4\" info=\"Field 3\" />"
    };

    // A battle reply of one hero a side that the player (10001) wins at once.
    private const string Battle = "\"battleInfo\": { \"akObj\": { \"serverid\": \"1\", \"userid\": \"10001\", \"nickName\": \"Tester\", \"power\": 100, \"skill_str\": \"\" }, "
        + "\"dfObj\": { \"serverid\": \"1\", \"userid\": \"20002\", \"nickName\": \"Rival\", \"power\": 90, \"skill_str\": \"\" }, "
        + "\"akArmy\": [ { \"hero_id\": 1, \"hp\": 100, \"maxHp\": 100, \"pos\": 1, \"userid\": \"10001\" } ], "
        + "\"dfArmy\": [ { \"hero_id\": 1, \"hp\": 10, \"maxHp\": 10, \"pos\": 1, \"userid\": \"npc-1\" } ], "
        + "\"result\": [], \"btResult\": \"ATTACKER\", \"rounds\": 0, \"battle_first\": 1, \"battle_key\": \"k\" }";

    [Fact]
    public void CopperTakesAFreeFieldByBattle()
    {
        Play(CopperWorld + ", \"30-2\": { " + Ok + ", \"spoils\": [], \"rewardInfo\": [], " + Battle + " }", CopperTables, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "Copper");
            string page = City + "Copper/List/CopperPanel(Clone)[0]/Panel/";
            Shows(page + "CopperItemRenderer(Clone)[0]/Label/LabelName", "Rival");
            Click(page + "CopperItemRenderer(Clone)[1]");
            Shows(City + "Copper/CopperInfo/Popup/Tittle/Label", "Field 2");
            Click(City + "Copper/CopperInfo/Popup/GridBtn/CopperBtnItemRenderer(Clone)/BtnNormal");
            Sent(server, "30-2", "{\"region_id\":1,\"page_id\":1,\"page_pos\":2}");
            TestGame.WaitFor("Battle");
        });
    }

    [Fact]
    public void CopperSaysAnEmptySlotOfThePlayerHoldsNoField()
    {
        Play(CopperWorld, CopperTables, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "Copper");
            // The page's reply has come.
            Shows(City + "Copper/List/CopperPanel(Clone)[0]/Panel/CopperItemRenderer(Clone)[0]/Label/LabelName", "Rival");
            Click(City + "Copper/Border/Top/CopperUserInfoItemRenderer(Clone)[1]");
            Alerted("主人還沒有佔領藥田");
        });
    }

    private const string Match = City + "MatchMagical/MatchMagicalPanel/";

    private static string MatchWorld(int worshipped)
    {
        return "\"21-4\": { " + Ok + ", \"listvo\": [], \"lefttime\": 0 }, "
            + "\"21-1\": { " + Ok + ", \"sign_status\": 1, \"wchamp\": [], \"worship\": [ " + worshipped + ", 1 ], \"lefttime\": 3600, "
            + "\"last_champ\": { \"nickname\": \"Champ\", \"cuid\": 5, \"hero_id\": 1, \"family_name\": \"\", \"pattern\": \"\" } }, "
            + "\"21-2\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    }

    [Fact]
    public void MatchMagicalSignsThePlayerUp()
    {
        Play(MatchWorld(0), new string[0], server =>
        {
            Open("AnchorBottom/Navigations/Activity", "MatchMagical");
            Shows(Match + "Card/NameTab/Label", "[00ff9e]Champ[-]");
            Assert.True(TestGame.Find(City + "MatchMagical/border/Tab/TabSign").GetComponent<UIToggle>().value);
            Assert.Null(TestGame.Find(Match + "explain"));
            Click(Match + "bottom/BtnSign");
            Sent(server, "21-2", "{}");
            Alerted("報名成功");
        });
    }

    [Fact]
    public void MatchMagicalRefusesAWorshipOnceTheDaysAreUsed()
    {
        Play(MatchWorld(1), new string[0], server =>
        {
            Open("AnchorBottom/Navigations/Activity", "MatchMagical");
            Shows(Match + "bottom/LabelWorship", "今日剩餘膜拜次數：0");
            Click(Match + "bottom/BtnWorship");
            Shows("Alert(Clone)/uiText", "本日膜拜次數已用完");
        });
    }

    #endregion
}
