using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

// CollectActivity and HeroShowActivity, each opened from the City as the game opens it, against a
// world of the test's own: its main action's request and what the screen shows of the reply, then
// the gates and failure replies that the screens rest on.
[Collection("PlayerLoop")]
public class CollectionActivityScreensTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string City = "City/anchorModule/";

    // The sample world's player (its 1-2 reply) at this level.
    private static string Level(int level)
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        JsonNode reply = JsonNode.Parse(File.ReadAllText(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))["replies"]["1-2"];
        reply["playerVO"]["level"] = level;
        return "\"1-2\": " + reply.ToJsonString();
    }



    #region HeroShowActivity

    // The hero show's box ready to claim (cget 1) for the City and the screen, claimed (cget 2)
    // when the City asks again; and the claim's reply.
    private static string HeroShow(string claim)
    {
        return "\"23-3\": [ { " + Ok + ", \"cget\": 1, \"ctime\": 0 }, { " + Ok + ", \"cget\": 1, \"ctime\": 0 }, { " + Ok + ", \"cget\": 2, \"ctime\": 0 } ], \"23-4\": " + claim + ", "
            + "\"24-12\": { " + Ok + ", \"active\": [ { \"id\": 18, \"active\": 1, \"ctype\": 0, \"seri\": 18 }, { \"id\": 19, \"active\": 1, \"ctype\": 0, \"seri\": 19 } ] }, "
            + "\"25-12\": { " + Ok + ", \"buy_status\": 0, \"reward\": [ { \"bid\": 9, \"id\": 99902, \"num\": 100 } ], \"max_day\": 30, \"have_pay\": 60, \"need_gold\": 60, "
            + "\"luxury\": { \"lux_buy_status\": 0, \"lux_reward\": [ { \"bid\": 9, \"id\": 99902, \"num\": 200 } ], \"lux_max_day\": 30, \"lux_have_pay\": 0, \"lux_need_gold\": 300 } }";
    }

    // The hero show's activities (show 1), with the gift that the City's button scrolls.
    private static readonly string[] HeroShowTables =
    {
        "XmlHuodongHeroShow", "<data id=\"118\" name=\"A\" huodongid=\"18\" show=\"1\" gift=\"6:1001:2\" realid=\"18\" /><data id=\"119\" name=\"B\" huodongid=\"19\" show=\"1\" gift=\"\" realid=\"19\" />"
    };

    // HeroShowActivity from the City's button, which shows on a channel with its vip setting on.
    private static Server OpenHeroShow(string claim)
    {
        Server server = TestGame.StartWithChannel("vip", 1, Level(5) + ", " + HeroShow(claim), HeroShowTables);
        TestGame.EnterCity();
        GameObject city = TestGame.WaitFor("City");
        TestGame.RunUntil(() => ModuleManager.City == city);
        TestGame.Click(TestGame.WaitFor("City/AnchorBottom/HeroShowActivityButton"));
        TestGame.WaitFor(City + "HeroShowActivity");
        return server;
    }

    [Fact]
    public void HeroShowActivityListsItsActivitiesAndClaimsItsBox()
    {
        Server server = OpenHeroShow("{ " + Ok + ", \"cget\": 2, \"awardvo\": [ { \"bid\": 6, \"id\": 1001, \"num\": 2 } ] }");
        try
        {
            // The City's button scrolls the gift of the listed activities and says the box is ready.
            Shows("City/AnchorBottom/HeroShowActivityButton/Bg/ScrollView/Grid/GoodsItemRenderer(Clone)[0]/Name", "Herb");
            Shows("City/AnchorBottom/HeroShowActivityButton/Bg/Label", "[00ff00]點選可領取神祕獎勵");
            // The activities of the hero show (show 1), the first shown.
            Sent(server, "24-12", "{\"show\":\"1\"}");
            Shows(City + "HeroShowActivity/MonthCard/CenterCanvas/CommonMonthCard/Description/GiveGold", "每日贈送100金判");
            Assert.Equal(2, TestGame.Find(City + "HeroShowActivity/MoreActivityModule(Clone)/Top/ScrollView/ListContent").transform.childCount);
            TestGame.Click(TestGame.WaitFor(City + "HeroShowActivity/RewardPanel/Bg/Box"));
            Sent(server, "23-4", "{}");
            Shows("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)/Name", "Herb");
            // The box closes and the City's button, asking again, says the day's reward is taken.
            Shows("City/AnchorBottom/HeroShowActivityButton/Bg/Label", "今日獎勵已領完");
            Assert.Null(TestGame.Find(City + "HeroShowActivity/RewardPanel"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void HeroShowActivitysFailedClaimSaysWhyAndKeepsTheBox()
    {
        Server server = OpenHeroShow("{ \"actionResult\": { \"status\": 99906, \"result\": 0, \"msg\": \"Come back later\" } }");
        try
        {
            TestGame.Click(TestGame.WaitFor(City + "HeroShowActivity/RewardPanel/Bg/Box"));
            Sent(server, "23-4", "{}");
            Shows("LabelAlert(Clone)/label", "Come back later");
            Assert.NotNull(TestGame.Find(City + "HeroShowActivity/RewardPanel"));
            Assert.Null(TestGame.Find("RewardPopup(Clone)"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    #endregion

    #region CollectActivity

    // Two heroes of the collection, the first owned and not yet activated; 9 of the item 12093 that
    // activations cost; the hero and equipment tabs open at level 1, the treasure tab at 50.
    private const string Collection =
        "\"27-2\": { " + Ok + ", \"heroShenmoList\": [ { \"hero_id\": 1, \"quality\": 3, \"is_have\": 1, \"activate\": 0 }, { \"hero_id\": 2, \"quality\": 2, \"is_have\": 1, \"activate\": 1 } ] }, "
        + "\"3-12\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 1001, \"num\": 2 }, { \"etid\": 3, \"item_id\": 12093, \"num\": 9 } ], \"max\": 50 }, "
        + "\"36-9\": { " + Ok + ", \"info\": {} }";

    private static readonly string[] CollectionTables =
    {
        "XmlHero", "<data id=\"1\" name=\"Hero\" head_icon=\"head_1\" quality=\"3\" list_attribute=\"1,100:cost,12093,5:cost,99901,1000\" />"
            + "<data id=\"2\" name=\"Mei\" head_icon=\"head_2\" quality=\"2\" list_attribute=\"1,50:cost,12093,3:cost,99901,500\" />",
        "XmlItemDirect", "<data id=\"1001\" name=\"Herb\" head_icon=\"item_1001\" quality=\"1\" /><data id=\"12093\" name=\"Soul\" head_icon=\"soul\" quality=\"1\" />",
        "XmlOpenConditions", "<data id=\"HeroCollect\" name=\"Heroes\" open_point=\"1\" point_out=\" at level 1\" /><data id=\"EquipCollect\" name=\"Equips\" open_point=\"1\" point_out=\" at level 1\" />"
            + "<data id=\"TreasureCollect\" name=\"Treasures\" open_point=\"50\" point_out=\" at level 50\" />",
        "XmlNumericBaseCell", "<data id=\"1\" display=\"Attack\" num_type=\"1\" />"
    };

    private const string Items = City + "CollectActivity/ItemPanel/Grid/HeroBuffItemRenderer(Clone)[{0}]/";
    private const string Tabs = City + "CollectActivity/TopCanvas/Tab/Grid/ToggleTab(Clone)[{0}]";

    // CollectActivity from the City's Training list.
    private static Server OpenCollection(string replies)
    {
        Server server = TestGame.Start(Collection + replies, CollectionTables);
        TestGame.EnterCity();
        TestGame.OpenFromCity("AnchorBottom/Navigations/Training");
        Transform list = TestGame.WaitFor(City + "Training/ScrollView/ListContent").transform;
        Func<GameObject> item = () => Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Image")).Where(t => t.GetComponent<UISprite>().spriteName == "CollectActivity").Select(t => t.gameObject).FirstOrDefault();
        TestGame.RunUntil(() => item() != null);
        TestGame.Click(item());
        TestGame.WaitFor(City + "CollectActivity");
        return server;
    }

    [Fact]
    public void CollectActivityListsItsHeroesAndActivatesOne()
    {
        Server server = OpenCollection(", \"27-5\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }");
        try
        {
            Shows(City + "CollectActivity/TopCanvas/ItemHave/LabelDesc/Icon/Label", "[01fd30]9");
            Shows(string.Format(Items, 0) + "Buff/Label", "Attack+100");
            Shows(string.Format(Items, 0) + "Btn/Label", "啟用");
            Shows(string.Format(Items, 1) + "Btn/Label", "已啟用");
            // The collect button of the hero tab opens nothing yet.
            TestGame.Click(TestGame.WaitFor(City + "CollectActivity/TopCanvas/Button/BtnCollect"));
            Shows("LabelAlert(Clone)/label", "暫未開放，敬請期待");

            TestGame.Click(TestGame.WaitFor(string.Format(Items, 0) + "Btn"));
            TestGame.Click(TestGame.WaitFor("HeroBuffAlert(Clone)/Canvas/BtnYes"));
            Sent(server, "27-5", "{\"hero_id\":1}");
            Shows(string.Format(Items, 0) + "Btn/Label", "已啟用");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void CollectActivitysTabBelowItsLevelSaysSoAndKeepsTheHeroTab()
    {
        Server server = OpenCollection("");
        try
        {
            Shows(string.Format(Items, 0) + "LabelName", "Hero");
            TestGame.Click(TestGame.WaitFor(string.Format(Tabs, 2)));
            Shows("LabelAlert(Clone)/label", "Treasures at level 50");
            Assert.True(TestGame.Find(string.Format(Tabs, 0)).GetComponent<UIToggle>().value);
            Assert.False(TestGame.Find(string.Format(Tabs, 2)).GetComponent<UIToggle>().value);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    #endregion
}
