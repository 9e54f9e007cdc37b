/*
 * Drives the game's equipment, bag, formation, stone, treasure and forge screens end to end
 * against a scripted server. Each test hands TestGame.Start a reply body built from fragments
 * keyed by command id, such as "3-1" or "2-1", together with the shared XML tables, then enters
 * the city and opens a screen through its navigation path. The tests click as a player would and
 * check either label texts or the requests the server received, each of which starts with its
 * command id and a space. The click helpers at the end wait until a screen's script has hooked a
 * control before clicking it, so a click is not lost to a control that is not yet live. Every test
 * stops its server in a finally block so the next test starts fresh; the shared xUnit collection
 * keeps these tests from running in parallel.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The equipment, bag, formation, stone and treasure screens, each opened as the game opens it, with
// a world that gives it two items or more.
[Collection("PlayerLoop")]
public class EquipmentScreensTests
{
    /// <summary>
    /// Success header shared by the reply fragments: result 1 with an empty msg. The failure test
    /// builds its own header with result 0 and a msg, which the screens show as an alert.
    /// </summary>
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";

    /// <summary>
    /// Gear reply under "3-1": the Sword (etid 1, item 301, level 2) and the Armour (etid 2, item
    /// 302, level 5), matching the XmlItemArm rows. Other tests edit this text with Replace, so its
    /// exact spacing matters.
    /// </summary>
    private const string Gear = "\"3-1\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2, \"property_add\": {} }, { \"etid\": 2, \"item_id\": 302, \"level\": 5, \"property_add\": {} } ], \"max\": 100 }";

    /// <summary>
    /// Heroes reply under "2-1": Guan (level 5, form_id 2) and Zhang (level 7, form_id 4). The
    /// design grid places their cards on Cell2 and Cell4 from these form_id values. The text " ],
    /// \"max\"" appears once here, so Replace on it appends heroes at the end of herolist.
    /// </summary>
    private const string Heroes = "\"2-1\": { " + Ok + ", \"herolist\": [ { \"htid\": 1, \"hero_id\": 11, \"hero_name\": \"Guan\", \"hero_level\": 5, \"hpos\": 1, \"is_on\": 1, \"form_id\": 2 }, { \"htid\": 2, \"hero_id\": 12, \"hero_name\": \"Zhang\", \"hero_level\": 7, \"hpos\": 2, \"is_on\": 2, \"form_id\": 4 } ], \"max\": 10 }";

    /// <summary>
    /// Stones reply under "31-6": two stones, item 401 (F1, minor_type 1) and item 402 (F2,
    /// minor_type 2), both of quality 2 and suit 11 in XmlFushi. The text " ] }" appears once, at
    /// the close of stoneList, so Replace on it appends a stone.
    /// </summary>
    private const string Stones = "\"31-6\": { " + Ok + ", \"stoneList\": [ { \"etid\": 1, \"item_id\": 401, \"num\": 1, \"is_can\": 1, \"wash_add\": [] }, { \"etid\": 2, \"item_id\": 402, \"num\": 1, \"is_can\": 1, \"wash_add\": [] } ] }";

    /// <summary>
    /// Treasures reply under "3-14": the Seal (etid 11, item 501, level 1), socketed with gems 701
    /// and 702 at positions 1 and 2, and the Book (etid 12, item 502, level 0) with no gems.
    /// </summary>
    private const string Treasures = "\"3-14\": { " + Ok + ", \"listvo\": [ { \"etid\": 11, \"item_id\": 501, \"num\": 1, \"level\": 1, "
        + "\"listStone\": [ { \"etid\": 31, \"item_id\": 701, \"num\": 1, \"position\": 1 }, { \"etid\": 32, \"item_id\": 702, \"num\": 1, \"position\": 2 } ] }, "
        + "{ \"etid\": 12, \"item_id\": 502, \"num\": 1, \"level\": 0, \"listStone\": [] } ], \"max\": 100 }";

    // The XML tables that these screens read: two items or more of each kind.
    private static readonly string[] Tables =
    {
        "XmlHero", "<data id=\"1\" name=\"P\" head_icon=\"head_1\" gender=\"1\" quality=\"3\" /><data id=\"11\" name=\"Guan\" head_icon=\"h11\" quality=\"3\" /><data id=\"12\" name=\"Zhang\" head_icon=\"h12\" quality=\"4\" />"
            + "<data id=\"13\" name=\"Ma\" head_icon=\"h13\" quality=\"4\" qualifications=\"12\" /><data id=\"14\" name=\"Yun\" head_icon=\"h14\" quality=\"5\" qualifications=\"14\" />",
        "XmlFushiSet", "<data id=\"11\" name=\"S1\" next_set=\"21\" suit=\"2,1,50\" suit_desc=\"D1\" /><data id=\"21\" name=\"S2\" next_set=\"0\" suit=\"2,1,80\" suit_desc=\"D2\" />",
        "XmlFushi", "<data id=\"401\" name=\"F1\" head_icon=\"f1\" quality=\"2\" minor_type=\"1\" suit=\"11\" sell_able=\"1\" sell_num=\"20\" stat_max=\"\" normal_cost=\"1,1,1,10\" /><data id=\"402\" name=\"F2\" head_icon=\"f2\" quality=\"2\" minor_type=\"2\" suit=\"11\" sell_able=\"1\" sell_num=\"20\" stat_max=\"\" normal_cost=\"1,1,1,10\" />",
        "XmlItemTreasure", "<data id=\"501\" name=\"Seal\" head_icon=\"t1\" quality=\"4\" minor_type=\"5\" value_exp=\"100\" level_exp=\"1\" base_attr1=\"\" add_position=\"0,0,5,10\" refine_cost=\"500|1000\" refine_item=\"502,1|502,2\" /><data id=\"502\" name=\"Book\" head_icon=\"t2\" quality=\"3\" minor_type=\"5\" value_exp=\"50\" level_exp=\"1\" base_attr1=\"\" refine_cost=\"100\" refine_item=\"501,2\" />",
        "XmlHeroLevelUp", "<data id=\"1\" name=\"L\" lv1=\"100\" lv2=\"200\" lv3=\"300\" />",
        "XmlItemDirect", "<data id=\"601\" name=\"Pill\" head_icon=\"d1\" quality=\"2\" minor_type=\"1\" sell_able=\"1\" sell_num=\"10\" /><data id=\"602\" name=\"Scroll\" head_icon=\"d2\" quality=\"3\" minor_type=\"1\" sell_able=\"1\" sell_num=\"20\" />"
            + "<data id=\"603\" name=\"Box\" head_icon=\"d5\" quality=\"3\" minor_type=\"7\" preview=\"6,601,1|6,602,2\" />"
            + "<data id=\"12118\" name=\"Luck\" head_icon=\"d3\" quality=\"3\" minor_type=\"4\" /><data id=\"12119\" name=\"Progress\" head_icon=\"d4\" quality=\"3\" minor_type=\"4\" />",
        "XmlReinforceFee", "<data id=\"1\" name=\"R\" upgrade_cost_lv1=\"100\" upgrade_cost_lv2=\"200\" upgrade_cost_lv3=\"300\" upgrade_cost_lv4=\"400\" upgrade_cost_lv5=\"500\" />",
        "XmlItemTreasureGem", "<data id=\"701\" name=\"G1\" type=\"1\" quality=\"2\" add_attribute=\"1,50\" icon=\"g1\" /><data id=\"702\" name=\"G2\" type=\"2\" quality=\"2\" add_attribute=\"2,30\" icon=\"g2\" />",
        "XmlNumericBaseCell", "<data id=\"1\" display=\"HP\" num_type=\"1\" display_st=\"\" /><data id=\"2\" display=\"ATK\" num_type=\"2\" display_st=\"\" />",
        "XmlItemEvolve", "<data id=\"1\" evolve_spend=\"0_9,99901,100|0_9,99901,200\" evolve_exp=\"10,20,30\" add_attribute=\"0_1,10|0_1,20\" change_id=\"\" deal_dec=\"\" />",
        "XmlItemEvolveRandom", "<data id=\"1\" info=\"R\" info_color=\"2\" evolve_exp=\"\" />",
        "XmlTreasureEvolved", "<data id=\"1\" Info=\"\" spend=\"6,12118,1\" random=\"3,501,1|3,502,1\" fail_gain=\"6,601,1\" /><data id=\"2\" Info=\"\" spend=\"6,12118,2\" random=\"3,501,1\" fail_gain=\"6,601,1\" />"
            + "<data id=\"3\" Info=\"\" spend=\"6,12118,3\" random=\"3,501,1\" fail_gain=\"6,601,1\" /><data id=\"4\" Info=\"\" spend=\"0,0,100\" random=\"3,501,1\" fail_gain=\"6,601,1\" />",
        "XmlItemArm", "<data id=\"301\" name=\"Sword\" head_icon=\"e1\" quality=\"2\" major_type=\"1\" minor_type=\"1\" strengthenfee_id=\"1\" forge_able=\"1\" evolve_id=\"1\" /><data id=\"302\" name=\"Armour\" head_icon=\"e2\" quality=\"3\" major_type=\"1\" minor_type=\"2\" strengthenfee_id=\"1\" />",
    };

    /// <summary>
    /// Opens the Formation screen, checks that selecting a lineup head switches the hero panel,
    /// equips the empty weapon cell from the backup list, and opens the design view.
    /// </summary>
    [Fact]
    public void FormationShowsTheLineupHeroesNamesAndLevels()
    {
        // Besides the gear and heroes, the "3-17" reply returns the Sword as worn at hpos 1, so
        // after setup the weapon cell can show its name.
        Server server = TestGame.Start(Gear + ", "
            + "\"3-17\": { " + Ok + ", \"itemvo\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2, \"hpos\": 1 } ], \"treasurevo\": [] }, "
            + Heroes,
            Tables);
        // The finally block stops the server even when an assertion throws, so a failing test does
        // not leave it running for the next test.
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/Navigations/Formation");
            // The first lineup head is selected when the screen opens, so the panel starts on
            // Guan, the hero with hpos 1.
            Shows("City/anchorModule/Formation/Lineup/HeroPanel/HeroAttribute/heroName", "Guan");
            // "5/3" pairs Guan's hero_level 5 with a second figure that stays 3 for Zhang too, so
            // that figure does not come from the hero's row.
            Shows("City/anchorModule/Formation/Lineup/HeroPanel/HeroAttribute/level", "5/3");
            // The second head of the lineup brings its hero up.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Formation/Lineup/HeadPanel/ScrollView/ListContent/FormationHeadItemRenderer(Clone)[1]"));
            Shows("City/anchorModule/Formation/Lineup/HeroPanel/HeroAttribute/heroName", "Zhang");
            Shows("City/anchorModule/Formation/Lineup/HeroPanel/HeroAttribute/level", "7/3");
            // Clicking the first head again brings Guan back, which shows the selection follows
            // the click rather than only moving forward.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Formation/Lineup/HeadPanel/ScrollView/ListContent/FormationHeadItemRenderer(Clone)[0]"));
            Shows("City/anchorModule/Formation/Lineup/HeroPanel/HeroAttribute/heroName", "Guan");

            // The empty weapon cell offers the gear of its kind; setting it up sends 3-17.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Formation/Lineup/HeroPanel/HeroEquip/Equip1"));
            // Only one backup renderer is addressed, without an index, so the backup list for the
            // weapon cell is expected to offer one matching item.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Formation/Backup/ScrollPanel/ListContent/FormationBackupEquipItemRenderer(Clone)/Setup"));
            // Waits until the request reaches the server before asserting, because the click sends
            // it asynchronously through the game loop.
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-17 ")));
            // The setup request must carry the Sword's etid 1, the item chosen from the backup
            // list.
            Assert.Contains(server.Received, r => r.StartsWith("3-17 ") && r.Contains("\"etid\":1"));
            // The cell label reads "Sword" only after the "3-17" reply's itemvo has been applied
            // to the hero at hpos 1.
            Shows("City/anchorModule/Formation/Lineup/HeroPanel/HeroEquip/Equip1/label", "Sword");

            // The design view puts each hero's card on the grid cell of its form_id.
            ClickHooked("City/anchorModule/Formation/Lineup/design");
            // Guan's form_id 2 puts his card in Cell2 and Zhang's form_id 4 puts his in Cell4; the
            // popup is found under its own root path, not under the City tree.
            Shows("FormationDesignPopup(Clone)/Grid/Cell2/FormationDesignCardItemRenderer(Clone)/name", "Guan");
            Shows("FormationDesignPopup(Clone)/Grid/Cell4/FormationDesignCardItemRenderer(Clone)/name", "Zhang");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Adds two partners to the lineup and checks that the partner screen switches between its
    /// control and attribute views and shows each partner's bonus rows.
    /// </summary>
    [Fact]
    public void FormationsPartnersShowTheRowsOfTheirBonuses()
    {
        // Ma (hpos 7, level 12) and Yun (hpos 8, level 3) are appended to herolist, both with
        // is_on 4. In XmlHero, Ma has qualifications 12 and Yun 14, the same values the two
        // XmlLittleFriendAdd rows carry.
        string partners = Heroes.Replace(" ], \"max\"", ", { \"htid\": 3, \"hero_id\": 13, \"hero_name\": \"Ma\", \"hero_level\": 12, \"qua\": 4, \"hpos\": 7, \"is_on\": 4 }, "
            + "{ \"htid\": 4, \"hero_id\": 14, \"hero_name\": \"Yun\", \"hero_level\": 3, \"qua\": 5, \"hpos\": 8, \"is_on\": 4 } ], \"max\"");
        // Each bonus step is "threshold:attr,value;attr,value" and steps are separated by "|".
        // Strengthen steps sit at levels 10 and 20, advanced steps at 1 and 2. Attribute 1 is HP
        // and attribute 2 is ATK in XmlNumericBaseCell.
        string bonus = "advanced=\"1:1,10;2,5|2:1,20;2,10\" strengthen=\"10:1,10;2,5|20:1,20;2,10\"";
        // The "2-4" reply opens two partner slots, each with value 1. Tables.Concat appends the
        // two partner tables to the shared ones without changing the shared array.
        Server server = TestGame.Start(partners + ", \"2-4\": { " + Ok + ", \"parnerpos\": [ { \"value\": 1 }, { \"value\": 1 } ] }", Tables.Concat(new string[] {
            "XmlLittleFriend", "<data id=\"1\" type=\"10\" /><data id=\"2\" type=\"20\" />",
            "XmlLittleFriendAdd", "<data id=\"1\" qualifications=\"12\" " + bonus + " /><data id=\"2\" qualifications=\"14\" " + bonus + " />" }).ToArray());
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/Navigations/Formation");
            // The Partner button's handler is attached by script, hence ClickHooked rather than a
            // plain click.
            ClickHooked("City/anchorModule/Formation/Lineup/HeadPanel/Partner");
            // The screen opens on the partners' control; its buttons switch to the attributes and back.
            TestGame.WaitFor("City/anchorModule/Formation/Lineup/FormationPartner/PartnerControl");
            // Find returns null for a view that is absent or hidden, so only one of the two
            // partner views exists at a time.
            Assert.Null(TestGame.Find("City/anchorModule/Formation/Lineup/FormationPartner/PartnerAttribute"));
            ClickHooked("City/anchorModule/Formation/Lineup/FormationPartner/Buttons/ToAttribute");
            Assert.Null(TestGame.Find("City/anchorModule/Formation/Lineup/FormationPartner/PartnerControl"));
            // Each partner's bonuses: the level reached and the next, then the relive pair.
            const string rows = "City/anchorModule/Formation/Lineup/FormationPartner/PartnerAttribute/ScrollView/ListContent/PartnerAttributeRenderer(Clone)[{0}]/Attribute/ListContent/AttributeCellRenderer(Clone)[{1}]/Title";
            // Row 0 is Ma at level 12. He has passed the strengthen step at 10, so the next target
            // his second cell names is 20.
            Shows(string.Format(rows, 0, 1), "[FFFF00]強化目標：20");
            // The second partner's fourth cell, index 3, belongs to the advanced pair and names
            // target 1, the first advanced step.
            Shows(string.Format(rows, 1, 3), "[FFFF00]進階目標：1");
            // Switching back must rebuild the control view and drop the attribute view again, as
            // checked on the next two lines.
            ClickHooked("City/anchorModule/Formation/Lineup/FormationPartner/Buttons/ToControl");
            TestGame.WaitFor("City/anchorModule/Formation/Lineup/FormationPartner/PartnerControl");
            Assert.Null(TestGame.Find("City/anchorModule/Formation/Lineup/FormationPartner/PartnerAttribute"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Ma at level 12 reaches a strengthen step whose bonus list is empty, and the screen must show
    /// a placeholder instead of a blank or a failure.
    /// </summary>
    [Fact]
    public void FormationsPartnerShowsTheBonusOfAStepThatGrantsNone()
    {
        // Ma, at level 12, has reached the step of level 10, which grants nothing.
        PartnerBonuses(12, "{ \"value\": 1 }", "<data id=\"1\" type=\"10\" />", "<data id=\"1\" qualifications=\"12\" advanced=\"1:1,10\" strengthen=\"10:|20:1,20\" />", () =>
        {
            const string row = "City/anchorModule/Formation/Lineup/FormationPartner/PartnerAttribute/ScrollView/ListContent/PartnerAttributeRenderer(Clone)[0]/Attribute/ListContent/AttributeCellRenderer(Clone)[{0}]/Attribute";
            // The current-bonus cell shows the placeholder text in the white colour prefix,
            // because step 10 has no pairs to list.
            Shows(string.Format(row, 0), ColorConfig.WhiteString + "暫無加成");
            // The next-step cell shows step 20's single pair in green: attribute 1, HP, plus 20.
            Shows(string.Format(row, 1), ColorConfig.GreenString + "HP: +20");
        });
    }

    /// <summary>
    /// Ma at level 25 has passed every strengthen step; the screen must mark the maximum and add up
    /// the bonuses of all steps reached.
    /// </summary>
    [Fact]
    public void AFormationPartnerPastEveryStepCountsTheLastStepsBonus()
    {
        // Two slots and two XmlLittleFriend types, 10 and 20, with one bonus row for
        // qualifications 12, which is Ma's.
        PartnerBonuses(25, "{ \"value\": 1 }, { \"value\": 1 }", "<data id=\"1\" type=\"10\" /><data id=\"2\" type=\"20\" />",
            "<data id=\"1\" qualifications=\"12\" advanced=\"1:1,10;2,5\" strengthen=\"10:1,10;2,5|20:1,20;2,10\" />", () =>
        {
            // Level 25 is past both strengthen steps: their bonuses add up, 10 + 20 and 5 + 10.
            const string cell = "City/anchorModule/Formation/Lineup/FormationPartner/PartnerAttribute/ScrollView/ListContent/PartnerAttributeRenderer(Clone)/Attribute/ListContent/AttributeCellRenderer(Clone)/";
            // With no step left above level 25, the current-strengthen title ends in a red "Max".
            Shows(cell + "Title", "[FFFF00]當前強化：[ff0000]Max");
            // HP is 10 + 20 = 30. ATK is 5 + 10 = 15 and carries a "%" because its
            // XmlNumericBaseCell row has num_type 2, while HP's num_type 1 shows a plain number.
            Shows(cell + "Attribute", "[ffffff]HP: +30\nATK: +15%");
        });
    }

    /// <summary>
    /// Opens the Formation partner screen's bonuses for a partner, Ma, of the given level, with the
    /// world's partner slots and its XmlLittleFriend and XmlLittleFriendAdd rows, then checks them.
    /// </summary>
    private static void PartnerBonuses(int level, string slots, string friends, string bonuses, Action check)
    {
        // Builds the herolist with Ma appended at the requested level. Guan and Zhang stay in the
        // lineup so the formation screen opens as usual.
        string partner = Heroes.Replace(" ], \"max\"", ", { \"htid\": 3, \"hero_id\": 13, \"hero_name\": \"Ma\", \"hero_level\": " + level + ", \"qua\": 4, \"hpos\": 7, \"is_on\": 4 } ], \"max\"");
        // The slots text becomes the parnerpos array, and the two table texts replace nothing;
        // they are appended as the XmlLittleFriend and XmlLittleFriendAdd entries.
        Server server = TestGame.Start(partner + ", \"2-4\": { " + Ok + ", \"parnerpos\": [ " + slots + " ] }",
            Tables.Concat(new string[] { "XmlLittleFriend", friends, "XmlLittleFriendAdd", bonuses }).ToArray());
        try
        {
            // The city must be entered before any screen can be opened from it.
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/Navigations/Formation");
            ClickHooked("City/anchorModule/Formation/Lineup/HeadPanel/Partner");
            // Leaves the screen on the attribute view; the check delegate then reads the bonus
            // rows while the server is still running.
            ClickHooked("City/anchorModule/Formation/Lineup/FormationPartner/Buttons/ToAttribute");
            check();
        }
        finally
        {
            // Stopping here, rather than in the callers, means every PartnerBonuses test releases
            // its server even when the check throws.
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Inserts a stone into the first slot and checks the request and the slot's icon, then checks
    /// that the second suit stays locked.
    /// </summary>
    [Fact]
    public void StoneInsertsAStoneInItsSlot()
    {
        // The "31-7" reply returns stone etid 1 with suit 11, which the screen places into slot
        // Part1.
        Server server = TestGame.Start(Stones + ", "
            + "\"31-7\": { " + Ok + ", \"stoneList\": [ { \"etid\": 1, \"item_id\": 401, \"num\": 1, \"suit\": 11, \"is_can\": 1, \"wash_add\": [] } ] }",
            Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Stone");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Insert/Bottom/Stone/Part1"));
            // The popup lists stones for the chosen slot; the unindexed Insert path clicks the
            // first listed renderer.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Insert/StoneListPopup(Clone)/ScrollView/ListContent/StoneInsertRender(Clone)/Insert"));
            UISprite icon = TestGame.WaitFor("City/anchorModule/Stone/Insert/Bottom/Stone/Part1/icon").GetComponent<UISprite>();
            // The slot's sprite becomes "f1", the head_icon of item 401, only after the reply has
            // been applied, so the test waits for it.
            TestGame.RunUntil(() => icon.spriteName == "f1");
            Assert.Equal("f1", icon.spriteName);
            // The insert request names suit 11 and the stone's etid 1.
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

    /// <summary>
    /// Strengthens the Seal from the bag with the Book as its material and checks the refusal
    /// without a material, the request, and the emptied slot afterwards.
    /// </summary>
    [Fact]
    public void TreasureStrengthenTakesAMaterialByItsSlot()
    {
        // The "3-15" reply returns the Seal at level 2 with no gems.
        Server server = TestGame.Start(Treasures + ", \"3-15\": { " + Ok + ", \"datavo\": { \"etid\": 11, \"item_id\": 501, \"num\": 1, \"level\": 2, \"listStone\": [] } }", Tables);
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
            // The material popup's first renderer is the Book, the one treasure other than the
            // Seal being strengthened.
            TestGame.Click(TestGame.WaitFor("StrengthenMaterialPopup(Clone)/ScrollView/ListContent/TreasureMaterialItemRenderer(Clone)/CheckBox"));
            TestGame.Click(TestGame.WaitFor("StrengthenMaterialPopup(Clone)/Bottom/Confirm"));
            UISprite icon = TestGame.WaitFor(popup + "Content/Material/Material1/treasureItem/itemIcon").GetComponent<UISprite>();
            // "t2" is the Book's head_icon, so the slot now holds the chosen material.
            Assert.Equal("t2", icon.spriteName);
            TestGame.Click(TestGame.WaitFor(popup + "Border/Bottom/Strengthen"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-15 ")));
            // "istr" carries the material's etid as text, "12" for the Book, while "etid":11 names
            // the Seal being strengthened.
            Assert.Contains(server.Received, r => r.StartsWith("3-15 ") && r.Contains("\"etid\":11") && r.Contains("\"istr\":\"12\""));
            // Once its effect has played, the used material leaves its slot empty.
            TestGame.RunUntil(() => TestGame.Find(popup + "Content/Material/Material1/treasureItem") == null);
            Assert.Null(TestGame.Find(popup + "Content/Material/Material1/treasureItem"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Lists the bag's two items, uses the first, and sells one after first trying to sell nothing.
    /// </summary>
    [Fact]
    public void BagUsesAndSellsItsItems()
    {
        // The "3-12" reply lists Pill (etid 21) before Scroll (etid 22).
        Server server = TestGame.Start(
            "\"3-12\": { " + Ok + ", \"itemVO\": [ { \"etid\": 21, \"item_id\": 601, \"num\": 1 }, { \"etid\": 22, \"item_id\": 602, \"num\": 1 } ], \"max\": 50 }",
            Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            GameObject list = TestGame.WaitFor("City/anchorModule/Bag/ListPanel/ListContent");
            // Collects the texts of every label named "Name" under the list, in child order, so
            // the order of the rows is checked as well.
            Func<string[]> names = () => list.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
            // Waits for both rows, since the list fills after the reply arrives.
            TestGame.RunUntil(() => names().Length == 2);
            // The list shows Scroll first, the reverse of the reply's order; Scroll has quality 3
            // and Pill quality 2 in XmlItemDirect.
            Assert.Equal(new string[] { "Scroll", "Pill" }, names());
            // The unindexed renderer path takes the first row, which is Scroll, so the use request
            // below names etid 22.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/ListPanel/ListContent/BagDirectRenderer(Clone)/ButtonUse"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-13 ")));
            // Using sends etid 22 with a count of 1.
            Assert.Contains(server.Received, r => r.StartsWith("3-13 ") && r.Contains("\"etid\":22") && r.Contains("\"num\":1"));

            // Selling nothing is refused; selling the checked item sends its whole stack.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/Menu/ButtonSell"));
            TestGame.Click(TestGame.WaitFor("SellItemPopup(Clone)/Bottom/Sell"));
            // Selling with nothing checked raises an alert and sends no "3-5".
            AssertAlert("還沒有選擇需要出售的物品");
            // The unindexed CheckBox path ticks the first sell row.
            TestGame.Click(TestGame.WaitFor("SellItemPopup(Clone)/ScrollView/ListContent/BagDirectSellRenderer(Clone)/CheckBox"));
            TestGame.Click(TestGame.WaitFor("SellItemPopup(Clone)/Bottom/Sell"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-5 ")));
            // bid 6 marks a bag sale. istr lists "etid:count|" pairs, here "22:1|": the whole
            // stack of one Scroll.
            Assert.Contains(server.Received, r => r.StartsWith("3-5 ") && r.Contains("\"bid\":6") && r.Contains("\"istr\":\"22:1|\""));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// An item with no XmlItemDirect row, 699, must not break the sell popup; only the named items
    /// are listed.
    /// </summary>
    [Fact]
    public void BagsSellPopupListsItsItemsBesideOneThatNoTableRowNames()
    {
        // Besides Pill and Scroll, the reply holds etid 29, item 699, which no table row names.
        Server server = TestGame.Start("\"3-12\": { " + Ok + ", \"itemVO\": [ { \"etid\": 21, \"item_id\": 601, \"num\": 1 }, { \"etid\": 22, \"item_id\": 602, \"num\": 1 }, { \"etid\": 29, \"item_id\": 699, \"num\": 1 } ], \"max\": 50 }",
            Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/Menu/ButtonSell"));
            GameObject rows = TestGame.WaitFor("SellItemPopup(Clone)/ScrollView/ListContent");
            // Sorts the listed names so the check does not depend on the popup's row order.
            Func<string[]> sold = () => rows.GetComponentsInChildren<UIBagDirectSellRenderer>().Select(r => r.transform.Find("Name").GetComponent<UILabel>().text).OrderBy(n => n).ToArray();
            // Waits until exactly Pill and Scroll are listed; a row for item 699 would make the
            // sequence longer and never match.
            TestGame.RunUntil(() => sold().SequenceEqual(new string[] { "Pill", "Scroll" }));
            Assert.Equal(new string[] { "Pill", "Scroll" }, sold());
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// A choice box shows its rewards in its popup, and using it lets the player pick one reward,
    /// which the request names.
    /// </summary>
    [Fact]
    public void BagsChoiceBoxListsItsRewardsInItsPopupAndGivesTheOneChosen()
    {
        // Item 603 has minor_type 7 and a preview of "6,601,1|6,602,2": two rewards, Pill and
        // Scroll, in that order.
        Server server = TestGame.Start("\"3-12\": { " + Ok + ", \"itemVO\": [ { \"etid\": 23, \"item_id\": 603, \"num\": 2 } ], \"max\": 50 }", Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            const string row = "City/anchorModule/Bag/ListPanel/ListContent/BagDirectRenderer(Clone)/";
            TestGame.Shows(row + "Name", "Box");
            // Its popup lists the two rewards, and so does the window that its use opens.
            ClickListener(TestGame.WaitFor(row + "Item/Icon"));
            // Renderer [1] is the second reward in the preview, Scroll (602).
            Shows("DirectPopup(Clone)/Main/Form/SelectReward/ScrollView/ListContent/GoodsItemRenderer(Clone)[1]/Name", "Scroll");
            TestGame.Click(TestGame.WaitFor(row + "ButtonUse"));
            const string window = "City/anchorModule/Bag/BagSelectRewardWindow(Clone)/Background/";
            // Ticks the second reward in the selection window.
            TestGame.Click(TestGame.WaitFor(window + "ScrollView/ListContent/BagSelectRewardItemRenderer(Clone)[1]/CheckBox"));
            TestGame.Click(TestGame.WaitFor(window + "Confirm"));
            // Sends one box even though the stack holds 2; inkey 1 matches the index of the ticked
            // reward row.
            Sent(server, "3-13", "{\"etid\":23,\"num\":1,\"inkey\":1}");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Opens another player's lineup from outside the city screens and checks the first hero, the
    /// request, and the locked tactics head.
    /// </summary>
    [Fact]
    public void CheckFormationShowsAnotherPlayersLineup()
    {
        // The "2-11" reply carries the other player's lineup (Guan 30, Zhang 28), empty partner
        // and item lists, and each hero's hp and attack.
        Server server = TestGame.Start(
            "\"2-11\": { " + Ok + ", \"upform\": [ { \"htid\": 1, \"hero_id\": 11, \"hero_name\": \"Guan\", \"hero_level\": 30, \"hpos\": 1, \"is_on\": 1, \"qua\": 3 }, "
            + "{ \"htid\": 2, \"hero_id\": 12, \"hero_name\": \"Zhang\", \"hero_level\": 28, \"hpos\": 2, \"is_on\": 2, \"qua\": 4 } ], "
            + "\"parner\": [], \"item\": [], \"treasure\": [], \"energy\": [], \"itemgem\": [], \"fate_level\": 0, \"huid\": \"\", "
            + "\"heroinfo\": [ { \"hero_id\": 11, \"pos\": 1, \"hp\": 900, \"attack\": 90, \"union_info\": [] }, { \"hero_id\": 12, \"pos\": 2, \"hp\": 800, \"attack\": 80, \"union_info\": [] } ] }",
            Tables);
        try
        {
            TestGame.EnterCity();
            // As a portrait of the ability ranking opens it (the sample channel hides that ranking).
            CheckFormationPopup.Show(20002);
            Shows("CheckFormationPopup(Clone)/heroAttribute/heroName", "Guan");
            // "30/30" pairs Guan's hero_level 30 with the second figure the popup shows.
            Shows("CheckFormationPopup(Clone)/heroAttribute/level", "30/30");
            Assert.Contains(server.Received, r => r.StartsWith("2-11 ") && r.Contains("20002"));

            // The viewer's own level 3 keeps the tactics head locked.
            GameObject tactics = TestGame.WaitFor("CheckFormationPopup(Clone)/headView").GetComponentsInChildren<UICheckFormationHeadItemRenderer>()
                .First(h => ((FormationItemValue)h.Data).isTactics).gameObject;
            TestGame.Click(tactics);
            // The viewer is below the level this head needs, so clicking it raises the level alert
            // instead of opening the head.
            AssertAlert("需要42級開放");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The hero popup opened from another player's lineup must not offer awakening, because the
    /// hero is not the viewer's own.
    /// </summary>
    [Fact]
    public void CheckFormationsHeroPopupOffersNoAwakening()
    {
        Server server = TestGame.Start(
            "\"2-11\": { " + Ok + ", \"upform\": [ { \"htid\": 1, \"hero_id\": 11, \"hero_name\": \"Guan\", \"hero_level\": 30, \"hpos\": 1, \"is_on\": 1, \"qua\": 3 } ], "
            + "\"parner\": [], \"item\": [], \"treasure\": [], \"energy\": [], \"itemgem\": [], \"fate_level\": 0, \"huid\": \"\", "
            + "\"heroinfo\": [ { \"hero_id\": 11, \"pos\": 1, \"hp\": 900, \"attack\": 90, \"union_info\": [] } ] }",
            Tables);
        try
        {
            TestGame.EnterCity();
            CheckFormationPopup.Show(20002);
            Shows("CheckFormationPopup(Clone)/heroAttribute/heroName", "Guan");
            // Another player's hero opens in the hero popup without the awakening button.
            TestGame.Click(TestGame.Find("CheckFormationPopup(Clone)").GetComponentInChildren<UICheckFormationBodyItemRenderer>().gameObject);
            TestGame.WaitFor("HeroPopup(Clone)/Panel");
            // Lets the game run for a short span with a condition that never holds, so a button
            // built late would have appeared before the absence is checked.
            TestGame.RunUntil(() => false, 0.2f);
            // The awakening button must be absent from the hero popup.
            Assert.Null(TestGame.Find("HeroPopup(Clone)/Panel/BtnAwake"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// A partner opened from another player's lineup must show its own attack in the hero popup,
    /// not the attack of the hero shown before it.
    /// </summary>
    [Fact]
    public void CheckFormationsPartnerOpensWithItsOwnAttack()
    {
        // Ma is listed under "parner" with hpos 7, and heroinfo gives him pos 7 with attack 70,
        // beside Guan's attack 90 at pos 1.
        Server server = TestGame.Start(
            "\"2-11\": { " + Ok + ", \"upform\": [ { \"htid\": 1, \"hero_id\": 11, \"hero_name\": \"Guan\", \"hero_level\": 30, \"hpos\": 1, \"is_on\": 1, \"qua\": 3 } ], "
            + "\"parner\": [ { \"htid\": 3, \"hero_id\": 13, \"hero_name\": \"Ma\", \"hero_level\": 12, \"hpos\": 7, \"is_on\": 4, \"qua\": 4 } ], "
            + "\"item\": [], \"treasure\": [], \"energy\": [], \"itemgem\": [], \"fate_level\": 0, \"huid\": \"\", "
            + "\"heroinfo\": [ { \"hero_id\": 11, \"pos\": 1, \"hp\": 900, \"attack\": 90, \"union_info\": [] }, { \"hero_id\": 13, \"pos\": 7, \"hp\": 700, \"attack\": 70, \"union_info\": [] } ] }",
            Tables.Concat(new string[] { "XmlLittleFriend", "<data id=\"1\" type=\"1\" />" }).ToArray());
        try
        {
            TestGame.EnterCity();
            CheckFormationPopup.Show(20002);
            Shows("CheckFormationPopup(Clone)/heroAttribute/heroName", "Guan");
            // Opens the partner view of the popup before its partner heads can be clicked.
            ClickHooked("CheckFormationPopup(Clone)/enterPartner");
            // The partner Ma opens with its own attack (70), not that of the lineup hero Guan (90).
            ClickListener(TestGame.WaitFor("CheckFormationPopup(Clone)/partnerHero/CheckFormationHeadItemRenderer(Clone)"));
            // Polls until the attribute label has text, since the popup fills it after it opens;
            // the "?." keeps the check false while the node is still missing.
            TestGame.RunUntil(() => TestGame.Find("HeroPopup(Clone)/Panel/HeroInfo/Attribute")?.GetComponent<UILabel>().text.Length > 0);
            // Ma's own attack, 70, must appear, not Guan's 90.
            Assert.Contains("攻擊: [000000]70", TestGame.Find("HeroPopup(Clone)/Panel/HeroInfo/Attribute").GetComponent<UILabel>().text);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Forges the Sword in the forge screen after a refusal with no gear chosen, and checks both
    /// requests and that the fire effect ends.
    /// </summary>
    [Fact]
    public void ForgeEquipForgesTheChosenGear()
    {
        // The "3-33" reply gives the Sword evolve_lv 0 and evolve_exp 3.
        Server server = TestGame.Start(Gear + ", \"3-33\": { " + Ok + ", \"item_evolve\": { \"etid\": 1, \"item_id\": 301, \"evolve_lv\": 0, \"evolve_exp\": 3, \"random\": 0 } }", Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Dragon");
            ClickHooked("City/anchorModule/Dragon/Border/BtnForge");
            const string forge = "City/anchorModule/ForgeEquip/";
            ClickHooked(forge + "Bottom/Forge");
            // Forging with no gear chosen raises an alert.
            AssertAlert("請先選定一件裝備");
            ClickHooked(forge + "Top/OldEquip/Add");
            // Only the Sword has evolve_id and forge_able in XmlItemArm, so the unindexed path
            // takes the one listed renderer.
            ClickHooked(forge + "ForgeEquipListPopup/ScrollPanel/ForgeEquipListItemRenderer(Clone)/Setup");
            // "3/10" pairs evolve_exp 3 from the reply with 10, the first entry of XmlItemEvolve's
            // evolve_exp "10,20,30", at evolve_lv 0.
            Shows(forge + "Bottom/Exp", "鍛造值 3/10");
            ClickHooked(forge + "Bottom/Forge");
            // Waits for "3-34", which the screen sends after "3-33", before checking both.
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-34 ")));
            Assert.Contains(server.Received, r => r.StartsWith("3-33 ") && r.Contains("\"etid\":1"));
            Assert.Contains(server.Received, r => r.StartsWith("3-34 ") && r.Contains("\"etid\":1"));
            // The forge's fire plays to its end and hides.
            TestGame.RunUntil(() => TestGame.Find(forge + "Bottom/Forge/Fire") == null);
            Assert.Null(TestGame.Find(forge + "Bottom/Forge/Fire"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The forge's material rows count only spare items whose id matches: the forged Sword itself
    /// is not counted, and a Book is not counted as a Seal.
    /// </summary>
    [Fact]
    public void ForgeEquipCountsTheSpareMaterialsOfTheirOwnId()
    {
        // Two spare Swords beside the forged one, which is worn, and two Seals beside a Book: the Seal and
        // the Sword rows each count 2 of the 2 that the forge needs.
        string gear = Gear.Replace("\"etid\": 1, \"item_id\": 301,", "\"etid\": 1, \"item_id\": 301, \"hero_id\": 11, \"hpos\": 1,").Replace(" ], \"max\"", ", { \"etid\": 3, \"item_id\": 301, \"level\": 1, \"property_add\": {} }, { \"etid\": 4, \"item_id\": 301, \"level\": 1, \"property_add\": {} } ], \"max\"");
        // Two Seals (501) and one Book (502), so the Seal row has exactly 2 to count.
        string treasures = "\"3-14\": { " + Ok + ", \"listvo\": [ { \"etid\": 13, \"item_id\": 501, \"num\": 1, \"level\": 0, \"listStone\": [] }, "
            + "{ \"etid\": 14, \"item_id\": 501, \"num\": 1, \"level\": 0, \"listStone\": [] }, { \"etid\": 15, \"item_id\": 502, \"num\": 1, \"level\": 0, \"listStone\": [] } ], \"max\": 100 }";
        // Each table passes through Replace, but only XmlItemEvolve holds the text, so only its
        // first evolve_spend step gains two materials: type 3 item 501 count 2, and type 1 item
        // 301 count 2.
        Server server = TestGame.Start(gear + ", " + treasures + ", \"3-33\": { " + Ok + ", \"item_evolve\": { \"etid\": 1, \"item_id\": 301, \"evolve_lv\": 0, \"evolve_exp\": 3, \"random\": 0 } }",
            Tables.Select(t => t.Replace("0_9,99901,100|", "0_9,99901,100:3,501,2:1,301,2|")).ToArray());
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Dragon");
            ClickHooked("City/anchorModule/Dragon/Border/BtnForge");
            const string forge = "City/anchorModule/ForgeEquip/";
            ClickHooked(forge + "Top/OldEquip/Add");
            ClickHooked(forge + "ForgeEquipListPopup/ScrollPanel/ForgeEquipListItemRenderer(Clone)/Setup");
            // Material rows are addressed by index within the cost list.
            const string material = forge + "Center/Cost/Material/ScrollView/ForgeEquipMaterialItemRenderer(Clone)[{0}]/Number";
            // The first row counts 2 of the 2 needed, in green; the second row on the next line
            // does the same.
            Shows(string.Format(material, 0), "[00FF00]2/2");
            Shows(string.Format(material, 1), "[00FF00]2/2");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Evolves a treasure through the activity screen, first by plain evolution, then with a chosen
    /// target, and checks the refusal, both requests and the reward.
    /// </summary>
    [Fact]
    public void TreasureEvoluationEvolvesTheChosenTreasure()
    {
        // Two Seals with etid 13 and 14, and a "42-1" reply with suc 1 and two rewards under bid
        // 6: Pill ×1 and Scroll ×2.
        Server server = TestGame.Start("\"3-14\": { " + Ok + ", \"listvo\": [ { \"etid\": 13, \"item_id\": 501, \"num\": 1, \"level\": 0, \"listStone\": [] }, "
            + "{ \"etid\": 14, \"item_id\": 501, \"num\": 1, \"level\": 0, \"listStone\": [] } ], \"max\": 100 }, "
            + "\"42-1\": { " + Ok + ", \"suc\": 1, \"listvo\": [ { \"bid\": 6, \"id\": 601, \"num\": 1 }, { \"bid\": 6, \"id\": 602, \"num\": 2 } ] }", Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/Navigations/Activity");
            UIActivityItemRenderer row = null;
            // Finds the activity row whose data names the "TreasureEvoluation" module; the
            // assignment inside the condition keeps the row once found.
            TestGame.RunUntil(() => (row = UIRoot.list[0].GetComponentsInChildren<UIActivityItemRenderer>().FirstOrDefault(r => (r.Data as ActivityValue)?.module == "TreasureEvoluation")) != null);
            ClickListener(row.transform.Find("Image").gameObject);
            const string screen = "City/anchorModule/TreasureEvoluation/";
            ClickHooked(screen + "Bottom/SupperEvolution");
            // Evolving with no treasure chosen raises an alert.
            AssertAlert("請先選擇一個寶物進化");
            // No overlay is left blocking the screen after the refusal.
            Assert.Null(TestGame.Find(screen + "BoxColider/Overlay"));

            ClickListener(TestGame.WaitFor(screen + "Center/Treasure/Add"));
            UITreasureEvoluationListRenderer treasure = null;
            // Waits for a list renderer that holds data, since renderers can exist before their
            // data is set.
            TestGame.RunUntil(() => (treasure = UIRoot.list[0].GetComponentsInChildren<UITreasureEvoluationListRenderer>().FirstOrDefault(r => r.Data != null)) != null);
            // Both Seals are offered for evolution.
            Assert.Equal(2, UIRoot.list[0].GetComponentsInChildren<UITreasureEvoluationListRenderer>().Count(r => r.Data != null));
            // Keeps the chosen treasure's etid so the request below can be matched against it.
            int etid = (treasure.Data as TreasureValue).etid;
            ClickButton(treasure.transform.Find("ButtonEvoluation").gameObject);
            ClickHooked(screen + "Bottom/SupperEvolution");
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("42-1 ")));
            // The plain evolution request carries the chosen etid and id 1.
            Assert.Contains(server.Received, r => r.StartsWith("42-1 ") && r.Contains("\"etid\":" + etid) && r.Contains("\"id\":1"));
            // The effect plays to its end: the reward shows and the overlay goes.
            Shows("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)[1]/Name", "Scroll");
            // The overlay is gone once the effect has played.
            Assert.Null(TestGame.Find(screen + "BoxColider/Overlay"));

            // With a chosen target, the targets are listed first: the one ticked goes with mode 3.
            ClickListener(TestGame.WaitFor(screen + "Center/Treasure/Add"));
            TestGame.RunUntil(() => (treasure = UIRoot.list[0].GetComponentsInChildren<UITreasureEvoluationListRenderer>().FirstOrDefault(r => r.Data != null)) != null);
            ClickButton(treasure.transform.Find("ButtonEvoluation").gameObject);
            // Ticks the Extra2 option, which makes the evolve button open the target selection
            // popup instead of sending at once.
            TestGame.Click(TestGame.WaitFor(screen + "Bottom/Extra/Extra2/CheckToggle"));
            ClickHooked(screen + "Bottom/SupperEvolution");
            const string popup = screen + "TreasureEvoluationSelectPopup/Background/";
            // Ticks the second target in the popup.
            TestGame.Click(TestGame.WaitFor(popup + "ScrollView/ListContent/TreasureEvoluationSelectItemRenderer(Clone)[1]/CheckBox"));
            TestGame.Click(TestGame.WaitFor(popup + "Confirm"));
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("42-1 ") && r.Contains("\"id\":3")));
            // The targeted request carries id 3 and the ticked target's item id, 502.
            Assert.Contains(server.Received, r => r.StartsWith("42-1 ") && r.Contains("\"id\":3") && r.Contains("\"itemid\":502"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Refused insert and setup replies show the server's msg and leave the stone slot and the
    /// backup list as they were.
    /// </summary>
    [Fact]
    public void FailedInsertAndSetupRepliesShowTheirMessageAndChangeNothing()
    {
        // Failure header: result 0 with the msg "Refused", which the screens show as the alert
        // text.
        const string Fail = "\"actionResult\": { \"status\": 0, \"result\": 0, \"msg\": \"Refused\" }";
        // Both "31-7" and "3-17" answer with the failure header and empty lists.
        Server server = TestGame.Start(Stones + ", " + Gear + ", " + Heroes + ", "
            + "\"31-7\": { " + Fail + ", \"stoneList\": [] }, \"3-17\": { " + Fail + ", \"itemvo\": [], \"treasurevo\": [] }", Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Stone");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Insert/Bottom/Stone/Part1"));
            ClickHooked("City/anchorModule/Stone/Insert/StoneListPopup(Clone)/ScrollView/ListContent/StoneInsertRender(Clone)/Insert");
            // The refused insert shows the server's message.
            AssertAlert("Refused");
            // The slot's icon is not changed to "f1" by the refused insert.
            Assert.NotEqual("f1", TestGame.Find("City/anchorModule/Stone/Insert/Bottom/Stone/Part1/icon").GetComponent<UISprite>().spriteName);

            TestGame.OpenFromCity("AnchorBottom/Navigations/Formation");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Formation/Lineup/HeroPanel/HeroEquip/Equip1"));
            ClickHooked("City/anchorModule/Formation/Backup/ScrollPanel/ListContent/FormationBackupEquipItemRenderer(Clone)/Setup");
            // Counts the "Refused" alerts instead of calling AssertAlert, because the stone's
            // alert may still be on screen; a count of 2 proves the setup raised its own.
            TestGame.RunUntil(() => UIRoot.list[0].GetComponentsInChildren<LabelAlert>().Count(a => a.label.text == "Refused") == 2);
            Assert.Equal(2, UIRoot.list[0].GetComponentsInChildren<LabelAlert>().Count(a => a.label.text == "Refused"));
            // The backup list stays open on a refused setup.
            Assert.NotNull(TestGame.Find("City/anchorModule/Formation/Backup"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Identifies a stone of the chosen quality, after a refusal with an empty slot.
    /// </summary>
    [Fact]
    public void StoneIdentifyTakesAStoneOfTheChosenQuality()
    {
        Server server = TestGame.Start(Stones, Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Stone");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Menu/TabIdentify"));
            const string top = "City/anchorModule/Stone/Identify/Top/";
            ClickHooked(top + "Identify");
            // Identifying with an empty slot raises an alert.
            AssertAlert("請先放入一塊符石!");
            // The world's stones are of quality 2, which the quality popup's second button picks.
            ClickHooked(top + "Quality");
            ClickHooked("City/anchorModule/Stone/Identify/StoneQuality2Popup(Clone)/Grid/Button2");
            // AutoPut fills the slot with a stone of the chosen quality.
            ClickHooked(top + "AutoPut");
            ClickHooked(top + "Identify");
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("31-8 ")));
            // The identify request names a stone by etid; the test does not fix which of the two
            // it is.
            Assert.Contains(server.Received, r => r.StartsWith("31-8 ") && r.Contains("\"etid\":"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// With a stone placed, the Perfect and Highest options are both offered and the player can
    /// switch from one to the other.
    /// </summary>
    [Fact]
    public void StoneIdentifySwitchesFromPerfectToTopGrade()
    {
        Server server = TestGame.Start(Stones, Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Stone");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Menu/TabIdentify"));
            const string top = "City/anchorModule/Stone/Identify/Top/";
            // A stone in the slot offers both options.
            ClickHooked(top + "Quality");
            ClickHooked("City/anchorModule/Stone/Identify/StoneQuality2Popup(Clone)/Grid/Button2");
            ClickHooked(top + "AutoPut");
            UIToggle perfect = TestGame.WaitFor(top + "Perfect").GetComponent<UIToggle>();
            UIToggle highest = TestGame.WaitFor(top + "Highest").GetComponent<UIToggle>();
            // Waits until Highest can take clicks, which shows the slot's stone has enabled the
            // options.
            TestGame.RunUntil(() => highest.GetComponent<BoxCollider>().enabled);
            TestGame.Click(perfect.gameObject);
            // Choosing Perfect opens a confirmation alert, answered yes before switching.
            TestGame.Click(TestGame.WaitFor("Alert(Clone)/yesButton"));
            TestGame.Click(highest.gameObject);
            // The two toggles exclude each other: Highest on, Perfect off.
            Assert.True(highest.value);
            Assert.False(perfect.value);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Filters the stone package by type and sells one stone, checking the refusal with nothing
    /// ticked, the request and the list after the sale.
    /// </summary>
    [Fact]
    public void StonePackageFiltersByTypeAndTheSellerSells()
    {
        // The sale's update of F1 comes before its reply.
        Server server = TestGame.Start(Stones + ", \"3-5\": { \"status\": 0, \"result\": 1, \"msg\": \"\", \"pushBefore\": [ { \"dest-cmd\": \"120-14\", "
            + "\"body\": { \"etid\": 1, \"item_id\": 401, \"num\": 0, \"is_can\": 1, \"wash_add\": [] } } ] }", Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Stone");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Menu/TabPackage"));
            GameObject list = TestGame.WaitFor("City/anchorModule/Stone/Package/ScrollView/Layout");
            // Keeps only labels whose grandparent is the layout itself, so labels nested deeper in
            // a row are not read as names; the result is sorted for a stable check.
            Func<string[]> names = () => list.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name" && l.transform.parent.parent == list.transform).Select(l => l.text).OrderBy(n => n).ToArray();
            TestGame.RunUntil(() => names().Length == 2);
            Assert.Equal(new string[] { "F1", "F2" }, names());
            // Filter2 opens the type popup; Button2 picks minor_type 2, which only F2 has.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Package/Menu/Filter2"));
            ClickHooked("City/anchorModule/Stone/Package/StoneTypePopup(Clone)/Grid/Button2");
            TestGame.RunUntil(() => names().Length == 1);
            Assert.Equal(new string[] { "F2" }, names());

            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Menu/BtnSeller"));
            const string seller = "City/anchorModule/Stone/Seller/";
            TestGame.Click(TestGame.WaitFor(seller + "Bottom/Sell"));
            // Selling with nothing ticked raises an alert.
            AssertAlert("還沒有選擇需要出售的符石");
            GameObject rows = TestGame.WaitFor(seller + "ScrollView/Layout");
            Func<string[]> sold = () => rows.GetComponentsInChildren<UIStoneSellRender>().Select(r => r.transform.Find("Name").GetComponent<UILabel>().text).OrderBy(n => n).ToArray();
            TestGame.RunUntil(() => sold().SequenceEqual(new string[] { "F1", "F2" }));
            // Ticks F1 by its name, because the rows' order is not fixed.
            TestGame.Click(rows.GetComponentsInChildren<UIStoneSellRender>().First(r => r.transform.Find("Name").GetComponent<UILabel>().text == "F1").transform.Find("CheckBox").gameObject);
            TestGame.Click(TestGame.WaitFor(seller + "Bottom/Sell"));
            // bid 14 marks a stone sale and istr "1:1|" sells one of etid 1.
            TestGame.Sent(server, "3-5", "{\"bid\":14,\"istr\":\"1:1|\"}");
            // After the pushed update F1 leaves the list, leaving only F2.
            TestGame.RunUntil(() => sold().Length == 1);
            Assert.Equal(new string[] { "F2" }, sold());
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// A stone with no XmlFushi row, 499, must not break the seller; only the named stones are
    /// listed.
    /// </summary>
    [Fact]
    public void StoneSellerListsItsStonesBesideOneThatNoTableRowNames()
    {
        // Appends etid 3, item 499, at the close of stoneList.
        Server server = TestGame.Start(Stones.Replace(" ] }", ", { \"etid\": 3, \"item_id\": 499, \"num\": 1, \"is_can\": 1, \"wash_add\": [] } ] }"), Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Stone");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Menu/TabPackage"));
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Stone/Menu/BtnSeller"));
            GameObject rows = TestGame.WaitFor("City/anchorModule/Stone/Seller/ScrollView/Layout");
            Func<string[]> sold = () => rows.GetComponentsInChildren<UIStoneSellRender>().Select(r => r.transform.Find("Name").GetComponent<UILabel>().text).OrderBy(n => n).ToArray();
            // Waits until exactly F1 and F2 are listed; a row for 499 would never let the sequence
            // match.
            TestGame.RunUntil(() => sold().SequenceEqual(new string[] { "F1", "F2" }));
            Assert.Equal(new string[] { "F1", "F2" }, sold());
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // The sample world's player at level 40, where the gem module and the refining open.
    private static readonly string Level40 = "\"1-2\": { " + Ok + ", \"playerVO\": { \"id\": 10001, \"accountId\": \"tester\", \"nickname\": \"Tester\", \"level\": 40, \"hero_id\": 1, \"exp\": 20, "
        + "\"max_exp\": 100, \"sex\": 1, \"is_newer\": 0, \"step_point\": 0, \"family_id\": 0, \"family_name\": \"\", \"gold\": 100, \"silver\": 1000, \"vip_lv\": 0, \"vip_point\": 0, "
        + "\"orders\": 60, \"orders_max\": 60, \"endurace\": 20, \"endu_max\": 20, \"diamond\": { \"ctime\": 0 }, \"ext_icon\": [" + string.Join(", ", Enumerable.Repeat("0", 25)) + "] } }";

    /// <summary>
    /// Opens the gem screen for the Seal at level 40, checks its gems' bonuses, and checks that a
    /// socket beyond its refine level stays shut.
    /// </summary>
    [Fact]
    public void TreasureStoneShowsTheGemsOfTheTreasureItCameFromAndKeepsLockedSocketsShut()
    {
        // Level40 lets the gem screen open from the union popup.
        Server server = TestGame.Start(Level40 + ", " + Treasures, Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/Menu/TabTreasure"));
            // Renderer [0] is the Seal, the treasure holding gems.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/ListPanel/ListContent/BagTreasureRenderer(Clone)[0]/Item/Icon"));
            ClickHooked("TreasureUnionPopup(Clone)/Content/UnionInfo/TreasureStone");
            const string screen = "City/anchorModule/TreasureStone/";
            // Gem 701's add_attribute "1,50" shows as HP +50, and gem 702's "2,30" as ATK +30% on
            // the next line.
            Shows(screen + "Bottom/AttributeAdd/Label1", ColorConfig.YellowString + "HP +50");
            Shows(screen + "Bottom/AttributeAdd/Label2", ColorConfig.YellowString + "ATK +30%");
            // Sockets 3 and 4 open at refine 5 and 10.
            ClickListener(TestGame.WaitFor(screen + "Bottom/Grid/TreasureStoneInsertItemRenderer(Clone)[3]"));
            AssertAlert("開啟孔位需要提升寶物的精煉等級");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Refines from the bag, first refused for lack of material, then sent for the treasure that
    /// has enough.
    /// </summary>
    [Fact]
    public void TreasureRefineTakesItsMaterialAndSilver()
    {
        Server server = TestGame.Start(Treasures, Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/Menu/TabTreasure"));
            const string rows = "City/anchorModule/Bag/ListPanel/ListContent/BagTreasureRenderer(Clone)";
            // The second treasure's refine needs two of the first, which the player lacks.
            TestGame.Click(TestGame.WaitFor(rows + "[1]/ButtonRefine"));
            ClickHooked("TreasureRefinePopup(Clone)/Border/Bottom/Refine");
            AssertAlert("材料不足");
            ClickHooked("TreasureRefinePopup(Clone)/Border/Bottom/Back");
            // Waits until the popup closes, so the next refine opens a fresh popup.
            TestGame.RunUntil(() => TestGame.Find("TreasureRefinePopup(Clone)") == null);

            TestGame.Click(TestGame.WaitFor(rows + "[0]/ButtonRefine"));
            // "1/1" matches the first entry "502,1" of the Seal's refine_item against the one Book
            // owned.
            Shows("TreasureRefinePopup(Clone)/Content/Material/Item/number", "1/1");
            ClickHooked("TreasureRefinePopup(Clone)/Border/Bottom/Refine");
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("3-16 ")));
            // The refine request names the Seal's etid 11.
            Assert.Contains(server.Received, r => r.StartsWith("3-16 ") && r.Contains("\"etid\":11"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// The union popup shows the Seal's gems, and below level 40 the gem module refuses to open.
    /// </summary>
    [Fact]
    public void TreasureUnionPopupShowsItsGemsAndTheGemModuleWaitsForLevel40()
    {
        Server server = TestGame.Start(Treasures, Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/Menu/TabTreasure"));
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/ListPanel/ListContent/BagTreasureRenderer(Clone)/Item/Icon"));
            const string popup = "TreasureUnionPopup(Clone)/Content/";
            // The popup sums the Seal's gems the same way the gem screen does: HP +50 and ATK
            // +30%.
            Shows(popup + "StoneInfo/Attribute/Label1", ColorConfig.YellowString + "HP +50");
            Shows(popup + "StoneInfo/Attribute/Label2", ColorConfig.YellowString + "ATK +30%");
            ClickHooked(popup + "UnionInfo/TreasureStone");
            // Without Level40 the gem module is locked, so its button raises the level alert.
            AssertAlert("寶石等級40開放");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }


    /// <summary>
    /// Lists the equipment, checks that refining is locked, and strengthens the first item,
    /// checking the level the reply sets.
    /// </summary>
    [Fact]
    public void EquipListsTheWorldsGearAtOpen()
    {
        // The "3-2" reply returns the Armour (etid 2) at level 6.
        Server server = TestGame.Start(Gear + ", \"3-2\": { " + Ok + ", \"itemvo\": { \"etid\": 2, \"item_id\": 302, \"level\": 6 }, \"dodge\": 0, \"d_lv\": 1 }", Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Equip");
            GameObject list = TestGame.WaitFor("City/anchorModule/Equip/ScrollView/EquipListContent");
            Func<string[]> names = () => list.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
            TestGame.RunUntil(() => names().Length == 2);
            // Armour is listed before Sword, the reverse of the reply's order; Armour has quality
            // 3 and Sword 2 in XmlItemArm.
            Assert.Equal(new string[] { "Armour", "Sword" }, names());

            // Refining waits for level 26.
            const string row = "City/anchorModule/Equip/ScrollView/EquipListContent/EquipItemRenderer(Clone)/";
            // The unindexed path takes the first row, the Armour.
            TestGame.Click(TestGame.WaitFor(row + "ButtonRefine"));
            // Refining is locked below level 26 and raises an alert.
            AssertAlert("需26級開放");
            TestGame.Click(TestGame.WaitFor(row + "ButtonStrengthen"));
            Shows("City/anchorModule/Equip/EquipStrengthenPopup(Clone)/CenterCanvas/RightPanel/WhitePanel/ItemName", "Armour");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Equip/EquipStrengthenPopup(Clone)/buttonGroup/StrengthenBtn"));
            // The popup shows the level of the reply once its hammer has struck.
            Shows("City/anchorModule/Equip/EquipStrengthenPopup(Clone)/CenterCanvas/RightPanel/WhitePanel/LvLabel", "[0033ff]等級[-][000000]6/6[-]");
            // The strengthen request names the Armour, etid 2.
            Assert.Contains(server.Received, r => r.StartsWith("3-2 ") && r.Contains("\"etid\":2"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Sends the tier of the one toggle ticked, single and fivefold, from the refine window at
    /// level 40.
    /// </summary>
    [Fact]
    public void EquipSuccinctsTierIsTheOneToggleTicked()
    {
        Server server = TestGame.Start(Level40 + ", " + Gear, Tables);
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Equip");
            // At level 40 refining is open; renderer [1] is the Sword.
            TestGame.Shows("City/anchorModule/Equip/ScrollView/EquipListContent/EquipItemRenderer(Clone)[1]/Name", "Sword");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Equip/ScrollView/EquipListContent/EquipItemRenderer(Clone)[1]/ButtonRefine"));
            // The window opens on Silver; General ticked is the one tier on, as its group has it.
            const string win = "City/anchorModule/Equip/EquipSuccinctWin/";
            TestGame.Shows(win + "TopPanel/WhitePanel/ItemName", "Sword");
            TestGame.Click(TestGame.WaitFor(win + "BottomPanel/GeneralPanel/Toggle"));
            TestGame.Click(TestGame.WaitFor(win + "SuccinctGroup/SuccinctOneBtn"));
            // The General toggle with the single button sends wtype 1 and proc 1.
            Sent(server, "3-3", "{\"etid\":1,\"wtype\":1,\"proc\":1}");
            TestGame.Click(TestGame.WaitFor(win + "BottomPanel/GoldPanel/Toggle"));
            TestGame.Click(TestGame.WaitFor(win + "SuccinctGroup/SuccinctFiveBtn"));
            // The Gold toggle with the fivefold button sends wtype 3 and proc 5.
            Sent(server, "3-3", "{\"etid\":1,\"wtype\":3,\"proc\":5}");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // Clicks the node once its script has set its click listener.
    private static void ClickListener(GameObject node)
    {
        // Waits until an event listener on the node has a click handler set.
        TestGame.RunUntil(() => node.GetComponents<UIEventListener>().Any(l => l.onClick != null));
        TestGame.Click(node);
    }

    // Clicks a button once the script that made it has hooked it.
    private static void ClickHooked(string path)
    {
        // Waits for the node to exist before waiting for its button's handler.
        ClickButton(TestGame.WaitFor(path));
    }

    private static void ClickButton(GameObject node)
    {
        // Reads the button once; the wait below polls its click list until a handler is added.
        UIButton button = node.GetComponent<UIButton>();
        // onClick is a list of delegates; a click while the list is empty would do nothing.
        TestGame.RunUntil(() => button.onClick.Count > 0);
        TestGame.Click(node);
    }

    private static void AssertAlert(string text)
    {
        // Searches the first UI root for an alert label with exactly the given text.
        Func<bool> shown = () => UIRoot.list[0].GetComponentsInChildren<LabelAlert>().Any(a => a.label.text == text);
        TestGame.RunUntil(shown);
        // Checks again after the wait so a missing alert fails with the text in its message.
        Assert.True(shown(), "no alert " + text);
    }

}
