using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The equipment, bag, formation, stone and treasure screens, each opened as the game opens it, with
// a world that gives it two items or more.
[Collection("PlayerLoop")]
public class Screens13bTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";

    // The XML tables that these screens read: two items or more of each kind.
    private static readonly string[] Tables =
    {
        "XmlHero", "<data id=\"1\" name=\"P\" head_icon=\"head_1\" gender=\"1\" quality=\"3\" /><data id=\"11\" name=\"Guan\" head_icon=\"h11\" quality=\"3\" /><data id=\"12\" name=\"Zhang\" head_icon=\"h12\" quality=\"4\" />",
        "XmlFushiSet", "<data id=\"11\" name=\"S1\" next_set=\"21\" suit=\"2,1,50\" suit_desc=\"D1\" /><data id=\"21\" name=\"S2\" next_set=\"0\" suit=\"2,1,80\" suit_desc=\"D2\" />",
        "XmlFushi", "<data id=\"401\" name=\"F1\" head_icon=\"f1\" quality=\"2\" minor_type=\"1\" suit=\"11\" stat_max=\"\" /><data id=\"402\" name=\"F2\" head_icon=\"f2\" quality=\"2\" minor_type=\"2\" suit=\"11\" stat_max=\"\" />",
        "XmlItemTreasure", "<data id=\"501\" name=\"Seal\" head_icon=\"t1\" quality=\"4\" minor_type=\"5\" value_exp=\"100\" level_exp=\"1\" base_attr1=\"\" /><data id=\"502\" name=\"Book\" head_icon=\"t2\" quality=\"3\" minor_type=\"5\" value_exp=\"50\" level_exp=\"1\" base_attr1=\"\" />",
        "XmlHeroLevelUp", "<data id=\"1\" name=\"L\" lv1=\"100\" lv2=\"200\" lv3=\"300\" />",
        "XmlItemDirect", "<data id=\"601\" name=\"Pill\" head_icon=\"d1\" quality=\"2\" minor_type=\"1\" sell_able=\"1\" sell_num=\"10\" /><data id=\"602\" name=\"Scroll\" head_icon=\"d2\" quality=\"3\" minor_type=\"1\" sell_able=\"1\" sell_num=\"20\" />",
        "XmlReinforceFee", "<data id=\"1\" name=\"R\" upgrade_cost_lv1=\"100\" upgrade_cost_lv2=\"200\" upgrade_cost_lv3=\"300\" upgrade_cost_lv4=\"400\" upgrade_cost_lv5=\"500\" />",
        "XmlItemArm", "<data id=\"301\" name=\"Sword\" head_icon=\"e1\" quality=\"2\" major_type=\"1\" minor_type=\"1\" /><data id=\"302\" name=\"Armour\" head_icon=\"e2\" quality=\"3\" major_type=\"1\" minor_type=\"2\" />",
    };

    [Fact]
    public void FormationShowsTheLineupHeroesNamesAndLevels()
    {
        Dev();
        Server server = TestGame.Start(
            "\"3-1\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2 }, { \"etid\": 2, \"item_id\": 302, \"level\": 5 } ], \"max\": 100 }, "
            + "\"3-17\": { " + Ok + ", \"itemvo\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2, \"hpos\": 1 } ], \"treasurevo\": [] }, "
            + "\"2-1\": { " + Ok + ", \"herolist\": [ { \"htid\": 1, \"hero_id\": 11, \"hero_name\": \"Guan\", \"hero_level\": 5, \"hpos\": 1, \"is_on\": 1 }, { \"htid\": 2, \"hero_id\": 12, \"hero_name\": \"Zhang\", \"hero_level\": 7, \"hpos\": 2, \"is_on\": 2 } ], \"max\": 10 }",
            Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/Navigations/Formation");
            AssertShows("City/anchorModule/Formation/lineupController/heroAttribute/heroName", "Guan");
            AssertShows("City/anchorModule/Formation/lineupController/heroAttribute/level", "5/3");

            // The empty weapon cell offers the gear of its kind; setting it up sends 3-17.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Formation/lineupController/heroEquip/Equip1"));
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Formation/backupController/scrollPanel/FormationBackupEquipItemRenderer(Clone)/Setup"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-17 ")));
            Assert.Contains(server.Received, r => r.StartsWith("3-17 ") && r.Contains("\"etid\":1"));
            AssertShows("City/anchorModule/Formation/lineupController/heroEquip/Equip1/label", "Sword");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void StoneInsertsAStoneInItsSlot()
    {
        Dev();
        Server server = TestGame.Start(
            "\"31-6\": { " + Ok + ", \"stoneList\": [ { \"etid\": 1, \"item_id\": 401, \"num\": 1, \"is_can\": 1, \"wash_add\": [] }, { \"etid\": 2, \"item_id\": 402, \"num\": 1, \"is_can\": 1, \"wash_add\": [] } ] }, "
            + "\"31-7\": { " + Ok + ", \"stoneList\": [ { \"etid\": 1, \"item_id\": 401, \"num\": 1, \"suit\": 11, \"is_can\": 1, \"wash_add\": [] } ] }",
            Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Stone");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Insert/Bottom/Stone/Part1"));
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Insert/StoneListPopup(Clone)/ScrollView/ListContent/StoneInsertRender(Clone)/Insert"));
            UISprite icon = TestGame.WaitFor("City/anchorModule/Stone/Insert/Bottom/Stone/Part1/icon").GetComponent<UISprite>();
            TestGame.RunUntil(() => icon.spriteName == "f1");
            Assert.Equal("f1", icon.spriteName);
            Assert.Contains(server.Received, r => r.StartsWith("31-7 ") && r.Contains("\"suit\":11") && r.Contains("\"etid\":1"));

            // The second suit waits until the first one holds six stones.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Insert/Bottom/Menu/Level21"));
            AssertAlert("需要鑲嵌滿上一重符石");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TreasureStrengthenTakesAMaterialByItsSlot()
    {
        Dev();
        Server server = TestGame.Start(
            "\"3-14\": { " + Ok + ", \"listvo\": [ { \"etid\": 11, \"item_id\": 501, \"num\": 1, \"level\": 1 }, { \"etid\": 12, \"item_id\": 502, \"num\": 1, \"level\": 1 } ], \"max\": 100 }",
            Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/Menu/TabTreasure"));
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/ListPanel/ListContent/BagTreasureRenderer(Clone)/ButtonStrengthen"));
            const string popup = "TreasureStrengthenPopup(Clone)/";
            // Strengthening with no material is refused.
            TestGame.Click(TestGame.WaitFor(popup + "Border/Bottom/Strengthen"));
            AssertAlert("請選擇作為強化材料的寶物");

            TestGame.Click(TestGame.WaitFor(popup + "Content/Material/Material1"));
            TestGame.Click(TestGame.WaitFor("StrengthenMaterialPopup(Clone)/ScrollView/ListContent/TreasureMaterialItemRenderer(Clone)/CheckBox"));
            TestGame.Click(TestGame.WaitFor("StrengthenMaterialPopup(Clone)/Bottom/Confirm"));
            UISprite icon = TestGame.WaitFor(popup + "Content/Material/Material1/itemIcon").GetComponent<UISprite>();
            Assert.Equal("t2", icon.spriteName);
            TestGame.Click(TestGame.WaitFor(popup + "Border/Bottom/Strengthen"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-15 ")));
            Assert.Contains(server.Received, r => r.StartsWith("3-15 ") && r.Contains("\"etid\":11") && r.Contains("\"istr\":\"12\""));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void BagUsesAndSellsItsItems()
    {
        Dev();
        Server server = TestGame.Start(
            "\"3-12\": { " + Ok + ", \"itemVO\": [ { \"etid\": 21, \"item_id\": 601, \"num\": 1 }, { \"etid\": 22, \"item_id\": 602, \"num\": 1 } ], \"max\": 50 }",
            Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            GameObject list = TestGame.WaitFor("City/anchorModule/Bag/ListPanel/ListContent");
            Func<string[]> names = () => list.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
            TestGame.RunUntil(() => names().Length == 2);
            Assert.Equal(new string[] { "Scroll", "Pill" }, names());
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/ListPanel/ListContent/BagDirectRenderer(Clone)/ButtonUse"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-13 ")));
            Assert.Contains(server.Received, r => r.StartsWith("3-13 ") && r.Contains("\"etid\":22") && r.Contains("\"num\":1"));

            // Selling nothing is refused; selling the checked item sends its whole stack.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/Menu/ButtonSell"));
            TestGame.Click(TestGame.WaitFor("SellItemPopup(Clone)/Bottom/Sell"));
            AssertAlert("還沒有選擇需要出售的物品");
            TestGame.Click(TestGame.WaitFor("SellItemPopup(Clone)/ScrollView/ListContent/BagDirectSellRenderer(Clone)/CheckBox"));
            TestGame.Click(TestGame.WaitFor("SellItemPopup(Clone)/Bottom/Sell"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-5 ")));
            Assert.Contains(server.Received, r => r.StartsWith("3-5 ") && r.Contains("\"bid\":6") && r.Contains("\"istr\":\"22:1|\""));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void CheckFormationShowsAnotherPlayersLineup()
    {
        Dev();
        Server server = TestGame.Start(
            "\"2-11\": { " + Ok + ", \"upform\": [ { \"htid\": 1, \"hero_id\": 11, \"hero_name\": \"Guan\", \"hero_level\": 30, \"hpos\": 1, \"is_on\": 1, \"qua\": 3 }, "
            + "{ \"htid\": 2, \"hero_id\": 12, \"hero_name\": \"Zhang\", \"hero_level\": 28, \"hpos\": 2, \"is_on\": 2, \"qua\": 4 } ], "
            + "\"parner\": [], \"item\": [], \"treasure\": [], \"energy\": [], \"itemgem\": [], \"fate_level\": 0, \"huid\": \"\", "
            + "\"heroinfo\": [ { \"hero_id\": 11, \"pos\": 1, \"hp\": 900, \"attack\": 90, \"union_info\": [] }, { \"hero_id\": 12, \"pos\": 2, \"hp\": 800, \"attack\": 80, \"union_info\": [] } ] }",
            Tables);
        try
        {
            TestGame.EnterCity();
            // As a rank row or a friend's card opens it.
            CheckFormationPopup.Show(20002);
            AssertShows("CheckFormationPopup(Clone)/heroAttribute/heroName", "Guan");
            AssertShows("CheckFormationPopup(Clone)/heroAttribute/level", "30/30");
            Assert.Contains(server.Received, r => r.StartsWith("2-11 ") && r.Contains("20002"));

            // The viewer's own level 3 keeps the tactics head locked.
            GameObject tactics = TestGame.WaitFor("CheckFormationPopup(Clone)/headView").GetComponentsInChildren<UICheckFormationHeadItemRenderer>()
                .First(h => ((FormationItemValue)h.Data).isTactics).gameObject;
            TestGame.Click(tactics);
            AssertAlert("需要42級開放");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    private static void AssertAlert(string text)
    {
        Func<bool> shown = () => UIRoot.list[0].GetComponentsInChildren<LabelAlert>().Any(a => a.label.text == text);
        TestGame.RunUntil(shown);
        Assert.True(shown(), "no alert " + text);
    }


    private static void Dump(Transform t, string path)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (!c.gameObject.activeSelf) continue;
            string p = path + "/" + c.name;
            UILabel l = c.GetComponent<UILabel>();
            UISprite sp = c.GetComponent<UISprite>();
            Console.Error.WriteLine("DUMP " + p + (l != null ? " [" + l.text + "]" : "") + (sp != null ? " {" + sp.spriteName + "}" : ""));
            Dump(c, p);
        }
    }

    private static void Dev()
    {
        System.IO.StreamWriter w = new System.IO.StreamWriter("/tmp/s13b/err.log", true);
        w.AutoFlush = true;
        Console.SetError(w);
    }

    private static void AssertShows(string path, string text)
    {
        UILabel label = TestGame.WaitFor(path).GetComponent<UILabel>();
        TestGame.RunUntil(() => label.text == text);
        Assert.Equal(text, label.text);
    }

    [Fact]
    public void EquipListsTheWorldsGearAtOpen()
    {
        Server server = TestGame.Start(
            "\"3-1\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2 }, { \"etid\": 2, \"item_id\": 302, \"level\": 5 } ], \"max\": 100 }",
            Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Equip");
            GameObject list = TestGame.WaitFor("City/anchorModule/Equip/ScrollView/ListContent");
            Func<string[]> names = () => list.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
            TestGame.RunUntil(() => names().Length == 2);
            Assert.Equal(new string[] { "Armour", "Sword" }, names());

            // Refining waits for level 26.
            const string row = "City/anchorModule/Equip/ScrollView/ListContent/EquipItemRenderer(Clone)/";
            TestGame.Click(TestGame.WaitFor(row + "ButtonRefine"));
            AssertAlert("需26級開放");
            TestGame.Click(TestGame.WaitFor(row + "ButtonStrengthen"));
            AssertShows("City/anchorModule/Equip/EquipStrengthenPopup(Clone)/CenterCanvas/RightPanel/WhitePanel/ItemName", "Armour");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Equip/EquipStrengthenPopup(Clone)/buttonGroup/StrengthenBtn"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-2 ")));
            Assert.Contains(server.Received, r => r.StartsWith("3-2 ") && r.Contains("\"etid\":2"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
