/*
 * Runs the hero show and collection screens against stub servers. Each test builds a replies
 * string of "key": json pairs plus XML tables, starts the game on them through TestGame, and opens
 * the screen from the City the way a user would. It then checks the requests the server received
 * with Sent and the labels the screen shows with Shows, both called bare through the static
 * import. Level lifts the 1-2 reply out of the shared sample world so a test can change only the
 * player's level. OpenHeroShow and OpenCollection hold the shared opening path. Every test stops
 * its server in a finally block.
 */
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
    /// <summary>
    /// The success status that each reply in this file embeds; the failed claim instead supplies
    /// its own actionResult with result 0 and the message the screen is expected to show.
    /// </summary>
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string City = "City/anchorModule/";

    // The sample world's player (its 1-2 reply) at this level.
    private static string Level(int level)
    {
        // Starts from the test binary's folder and climbs one parent at a time until a folder
        // holds stubs/GameServer/world.json, so the sample world is found wherever the build
        // output sits.
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        // Only the 1-2 reply is taken out of the world's replies object; nothing else in the world
        // is used here.
        JsonNode reply = JsonNode.Parse(File.ReadAllText(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))["replies"]["1-2"];
        // The level is changed on the parsed copy in memory; world.json itself is never written.
        reply["playerVO"]["level"] = level;
        // Returns a "1-2": {...} pair ready to be joined by commas into a replies string, so
        // Level(5) yields the sample player with playerVO.level 5.
        return "\"1-2\": " + reply.ToJsonString();
    }



    #region HeroShowActivity

    // The hero show's box ready to claim (cget 1) for the City and the screen, claimed (cget 2)
    // when the City asks again; and the claim's reply.
    private static string HeroShow(string claim)
    {
        // The three 23-3 entries answer, in order, the City's button, the screen and the City's
        // second ask; the button's switch after the claim rests on the third entry's cget 2. 24-12
        // lists ids 18 and 19, the huodongid values of the two table rows. The daily reward num of
        // 100 in 25-12 is the number the month card shows.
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
        // The level-5 player reply goes first and the hero show replies follow, joined by a comma
        // into one replies string.
        Server server = TestGame.StartWithChannel("vip", 1, Level(5) + ", " + HeroShow(claim), HeroShowTables);
        TestGame.EnterCity();
        GameObject city = TestGame.WaitFor("City");
        // Waits until ModuleManager.City is the very object just found, so the click reaches a
        // City the module manager has registered.
        TestGame.RunUntil(() => ModuleManager.City == city);
        TestGame.Click(TestGame.WaitFor("City/AnchorBottom/HeroShowActivityButton"));
        TestGame.WaitFor(City + "HeroShowActivity");
        return server;
    }

    [Fact]
    public void HeroShowActivityListsItsActivitiesAndClaimsItsBox()
    {
        // The claim reply has cget 2 and an award of bid 6, id 1001, num 2, the same as the gift
        // 6:1001:2 of table row 118, the only row with a gift.
        Server server = OpenHeroShow("{ " + Ok + ", \"cget\": 2, \"awardvo\": [ { \"bid\": 6, \"id\": 1001, \"num\": 2 } ] }");
        // The server is stopped in finally whether or not an assert throws; the PlayerLoop
        // collection makes xUnit run these tests one after another rather than in parallel.
        try
        {
            // The City's button scrolls the gift of the listed activities and says the box is ready.
            Shows("City/AnchorBottom/HeroShowActivityButton/Bg/ScrollView/Grid/GoodsItemRenderer(Clone)[0]/Name", "Herb");
            Shows("City/AnchorBottom/HeroShowActivityButton/Bg/Label", "[00ff00]點選可領取神祕獎勵");
            // The activities of the hero show (show 1), the first shown.
            Sent(server, "24-12", "{\"show\":\"1\"}");
            // The 100 in this label is the num of 25-12's daily reward.
            Shows(City + "HeroShowActivity/MonthCard/CenterCanvas/CommonMonthCard/Description/GiveGold", "每日贈送100金判");
            // One list entry for each of the two active ids in 24-12.
            Assert.Equal(2, TestGame.Find(City + "HeroShowActivity/MoreActivityModule(Clone)/Top/ScrollView/ListContent").transform.childCount);
            TestGame.Click(TestGame.WaitFor(City + "HeroShowActivity/RewardPanel/Bg/Box"));
            // The claim is sent with an empty body; its reply is the string passed to
            // OpenHeroShow.
            Sent(server, "23-4", "{}");
            Shows("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)/Name", "Herb");
            // The box closes and the City's button, asking again, says the day's reward is taken.
            Shows("City/AnchorBottom/HeroShowActivityButton/Bg/Label", "今日獎勵已領完");
            // After a successful claim the panel is removed, so Find returns null rather than a
            // hidden node.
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
        // A failed claim: result 0 with a status and a msg, and no awardvo.
        Server server = OpenHeroShow("{ \"actionResult\": { \"status\": 99906, \"result\": 0, \"msg\": \"Come back later\" } }");
        try
        {
            TestGame.Click(TestGame.WaitFor(City + "HeroShowActivity/RewardPanel/Bg/Box"));
            Sent(server, "23-4", "{}");
            // The reply's msg is shown as it stands in the alert label.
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
    // activations cost; the levels of two handbook items; the hero and equipment tabs open at
    // level 1, the treasure tab at 50.
    private const string Collection =
        "\"27-2\": { " + Ok + ", \"heroShenmoList\": [ { \"hero_id\": 1, \"quality\": 3, \"is_have\": 1, \"activate\": 0 }, { \"hero_id\": 2, \"quality\": 2, \"is_have\": 1, \"activate\": 1 } ] }, "
        + "\"3-12\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 1001, \"num\": 2 }, { \"etid\": 3, \"item_id\": 12093, \"num\": 9 } ], \"max\": 50 }, "
        + "\"36-9\": { " + Ok + ", \"info\": { \"data\": [ { \"id\": 501, \"level\": 2 }, { \"id\": 502, \"level\": 0 } ], \"content\": [] } }";

    /// <summary>
    /// Hero 1's list_attribute starts 1,100, and row 1 of XmlNumericBaseCell displays Attack with
    /// num_type 1, so its buff reads Attack+100. TreasureCollect opens at 50, and its alert joins
    /// name and point_out into "Treasures at level 50".
    /// </summary>
    private static readonly string[] CollectionTables =
    {
        "XmlHero", "<data id=\"1\" name=\"Hero\" head_icon=\"head_1\" quality=\"3\" list_attribute=\"1,100:cost,12093,5:cost,99901,1000\" />"
            + "<data id=\"2\" name=\"Mei\" head_icon=\"head_2\" quality=\"2\" list_attribute=\"1,50:cost,12093,3:cost,99901,500\" />",
        "XmlItemDirect", "<data id=\"1001\" name=\"Herb\" head_icon=\"item_1001\" quality=\"1\" /><data id=\"12093\" name=\"Soul\" head_icon=\"soul\" quality=\"1\" />",
        "XmlOpenConditions", "<data id=\"HeroCollect\" name=\"Heroes\" open_point=\"1\" point_out=\" at level 1\" /><data id=\"EquipCollect\" name=\"Equips\" open_point=\"1\" point_out=\" at level 1\" />"
            + "<data id=\"TreasureCollect\" name=\"Treasures\" open_point=\"50\" point_out=\" at level 50\" />",
        "XmlNumericBaseCell", "<data id=\"1\" display=\"Attack\" num_type=\"1\" />"
    };

    /// <summary>
    /// Template for the {0}-th hero row of the item panel; string.Format fills the index, and the
    /// caller appends the child path.
    /// </summary>
    private const string Items = City + "CollectActivity/ItemPanel/Grid/HeroBuffItemRenderer(Clone)[{0}]/";
    /// <summary>
    /// Template for the {0}-th tab: in these tests index 0 is the hero tab and index 2 the treasure
    /// tab.
    /// </summary>
    private const string Tabs = City + "CollectActivity/TopCanvas/Tab/Grid/ToggleTab(Clone)[{0}]";

    // CollectActivity from the City's Training list.
    private static Server OpenCollection(string replies, params string[] tables)
    {
        // Extra tables go after CollectionTables. The treasure test relies on its later
        // XmlNumericBaseCell, the only one with Crit, being the one read.
        Server server = TestGame.Start(Collection + replies, CollectionTables.Concat(tables).ToArray());
        TestGame.EnterCity();
        TestGame.OpenFromCity("AnchorBottom/Navigations/Training");
        Transform list = TestGame.WaitFor(City + "Training/ScrollView/ListContent").transform;
        // Finds the Training entry whose Image child shows the CollectActivity sprite, or null
        // while no such entry exists.
        Func<GameObject> item = () => Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Image")).Where(t => t.GetComponent<UISprite>().spriteName == "CollectActivity").Select(t => t.gameObject).FirstOrDefault();
        // Polls until that entry exists before clicking it.
        TestGame.RunUntil(() => item() != null);
        TestGame.Click(item());
        TestGame.WaitFor(City + "CollectActivity");
        return server;
    }

    [Fact]
    public void CollectActivityListsItsHeroesAndActivatesOne()
    {
        // 27-5 is answered with the bare status fields, with no actionResult wrapper around them.
        Server server = OpenCollection(", \"27-5\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }");
        try
        {
            // 9 is the num of item 12093 in the 3-12 reply.
            Shows(City + "CollectActivity/TopCanvas/ItemHave/LabelDesc/Icon/Label", "[01fd30]9");
            Shows(string.Format(Items, 0) + "Buff/Label", "Attack+100");
            // In 27-2 hero 1 has activate 0 and hero 2 has activate 1, so the two rows carry
            // different button labels.
            Shows(string.Format(Items, 0) + "Btn/Label", "啟用");
            Shows(string.Format(Items, 1) + "Btn/Label", "已啟用");
            // The collect button of the hero tab opens nothing yet.
            TestGame.Click(TestGame.WaitFor(City + "CollectActivity/TopCanvas/Button/BtnCollect"));
            Shows("LabelAlert(Clone)/label", "暫未開放，敬請期待");

            // Activation takes two clicks: the row's button opens HeroBuffAlert, and only its
            // BtnYes sends 27-5.
            TestGame.Click(TestGame.WaitFor(string.Format(Items, 0) + "Btn"));
            TestGame.Click(TestGame.WaitFor("HeroBuffAlert(Clone)/Canvas/BtnYes"));
            Sent(server, "27-5", "{\"hero_id\":1}");
            // After the success reply, the first row's label turns to the one hero 2 showed from
            // the start.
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
        // With no extra replies the player keeps the sample world's own level, which the test
        // expects to be below the treasure tab's 50.
        Server server = OpenCollection("");
        try
        {
            Shows(string.Format(Items, 0) + "LabelName", "Hero");
            TestGame.Click(TestGame.WaitFor(string.Format(Tabs, 2)));
            Shows("LabelAlert(Clone)/label", "Treasures at level 50");
            // The refused click leaves the hero tab's toggle on and the treasure tab's off.
            Assert.True(TestGame.Find(string.Format(Tabs, 0)).GetComponent<UIToggle>().value);
            Assert.False(TestGame.Find(string.Format(Tabs, 2)).GetComponent<UIToggle>().value);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void CollectActivitysTreasureTabShowsAPercentageBonus()
    {
        // A treasure at level 2 whose bonus is a percentage (num_type 2): its base 10% and one step of 3.
        Server server = OpenCollection(", " + Level(50) + ", \"36-4\": { " + Ok + ", \"data\": [ { \"id\": 501, \"level\": 2, \"activate\": 2 } ] }",
            "XmlItemTreasure", "<data id=\"501\" name=\"Red Hare\" head_icon=\"t501\" quality=\"4\" list_attribute1=\"2,10\" list_attribute2=\"\" add_attribute=\"2,3\" />",
            "XmlNumericBaseCell", "<data id=\"1\" display=\"Attack\" num_type=\"1\" /><data id=\"2\" display=\"Crit\" num_type=\"2\" />");
        try
        {
            // Level(50) meets the treasure tab's open_point, so this click opens the tab instead
            // of raising the alert.
            TestGame.Click(TestGame.WaitFor(string.Format(Tabs, 2)));
            // Treasure 501 is at level 2 in 36-4, giving 10 + (2 − 1) × 3 = 13. Row 2's num_type 2
            // adds the percent sign.
            Shows(string.Format(Items, 0) + "Buff/Label", "Crit+13%");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // Two treasure handbooks, the first open with one set that the items' levels of the 36-9
    // reply activate and one that they don't, the second locked.
    private const string Handbooks =
        "\"36-8\": { " + Ok + ", \"info\": [ { \"id\": 1, \"openF\": 1, \"curNum\": 1, \"maxNum\": 2 }, { \"id\": 2, \"openF\": 0, \"curNum\": 0, \"maxNum\": 1 } ] }";

    /// <summary>
    /// Handbooks 1 and 2 are type 3, the treasure tab's. Cell 11 names only item 501, which 36-9
    /// has at level 2. Cell 12 also names 502, which 36-9 has at level 0. So the first set can be
    /// activated and the second cannot.
    /// </summary>
    private static readonly string[] HandbookTables =
    {
        "XmlHandbook", "<data id=\"1\" info=\"Horses\" type=\"3\" limit=\"2,1\" couple_group=\"11,12\" /><data id=\"2\" info=\"Seals\" type=\"3\" limit=\"1,1\" couple_group=\"21\" />",
        "XmlHandbookCell", "<data id=\"11\" type=\"3\" couple_cell=\"3,501,1\" attribute=\"1,100\" /><data id=\"12\" type=\"3\" couple_cell=\"3,502,1|3,501,2\" attribute=\"1,50\" />"
            + "<data id=\"21\" type=\"3\" couple_cell=\"3,502,3\" attribute=\"1,10\" />",
        "XmlHandbookTarget", "<data id=\"1\" info=\"T\" type=\"3\" couple_group=\"1:1,20|2:1,40\" />",
        "XmlItemTreasure", "<data id=\"501\" name=\"Red Hare\" head_icon=\"t501\" quality=\"4\" minor_type=\"6\" /><data id=\"502\" name=\"Dilu\" head_icon=\"t502\" quality=\"3\" minor_type=\"6\" />"
    };

    [Fact]
    public void CollectActivitysHandbookListsItsHandbooksAndOpensOne()
    {
        // Level 50 opens the treasure tab; the handbook replies and tables are added on top of the
        // collection's own.
        Server server = OpenCollection(", " + Level(50) + ", " + Handbooks, HandbookTables);
        try
        {
            // The treasure tab's collect button opens the handbooks.
            TestGame.Click(TestGame.WaitFor(string.Format(Tabs, 2)));
            TestGame.Click(TestGame.WaitFor(City + "CollectActivity/TopCanvas/Button/BtnCollect"));
            Sent(server, "36-8", "{}");
            string book = City + "CollectActivity/CollectHandbookCanvas(Clone)/";
            // Handbook 1's curNum 1 and maxNum 2 give 1/2, in green since the handbook is open.
            Shows(book + "Center/ItemCanvas/Item1/Progress", ColorConfig.GreenString + "完成度:1/2");
            // Handbook 2 has openF 0, so its slot shows a red line naming the first handbook
            // instead of a progress count.
            Shows(book + "Center/ItemCanvas/Item2/Progress", ColorConfig.RedString + "Horses2項開啟");

            TestGame.Click(TestGame.WaitFor(book + "Center/ItemCanvas/Item1"));
            Shows(book + "Top/Title/Label", "Horses");
            string sets = book + "Center/CollectHandbookDetailCanvas(Clone)/Left/Background/ScrollView/ListContent/CollectHandbookCellItemRenderer(Clone)[{0}]/Status/Label";
            // Set rows follow couple_group 11,12: the met cell 11 first, then the unmet cell 12.
            Shows(string.Format(sets, 0), ColorConfig.BlueString + "可啟用");
            Shows(string.Format(sets, 1), ColorConfig.RedString + "未達成");
            Shows(book + "Center/CollectHandbookDetailCanvas(Clone)/Right/Background/ScrollView/ListContent/CollectAchievementItemRenderer(Clone)[1]/Name", "完成1項");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void CollectActivitysHandbookListsOnlyTheHandbooksOfItsTab()
    {
        // A hero handbook, open too, stands first in the table.
        string[] tables = (string[])HandbookTables.Clone();
        // tables[1] holds the XmlHandbook rows, after their table name at index 0. The static
        // array is cloned first so the other tests keep the unaltered rows.
        tables[1] = "<data id=\"3\" info=\"Heroes\" type=\"1\" limit=\"1,1\" couple_group=\"11\" />" + tables[1];
        // The 36-8 reply gets an open entry for handbook 3 at the front of its info list, matching
        // the new first table row.
        Server server = OpenCollection(", " + Level(50) + ", " + Handbooks.Replace("\"info\": [ ", "\"info\": [ { \"id\": 3, \"openF\": 1, \"curNum\": 1, \"maxNum\": 1 }, "), tables);
        try
        {
            TestGame.Click(TestGame.WaitFor(string.Format(Tabs, 2)));
            TestGame.Click(TestGame.WaitFor(City + "CollectActivity/TopCanvas/Button/BtnCollect"));
            string book = City + "CollectActivity/CollectHandbookCanvas(Clone)/";
            // Handbook 3 is type 1, so the treasure tab leaves it out and Horses still fills the
            // first slot.
            Shows(book + "Center/ItemCanvas/Item1/Title", "Horses");
            Shows(book + "Center/ItemCanvas/Item2/Title", "Seals");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    #endregion
}
