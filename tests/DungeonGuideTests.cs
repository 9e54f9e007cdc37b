/*
 * Walks guide groups through the running game against stub servers, one group per test. A group
 * starts from the login reply's step point, from a node's first fight, or from a level's open
 * condition. Follow waits until the step before has run, waits for the target and its arrow, and
 * clicks it. Talk does the same on the Guide node for talker steps. Press is used for clicks no
 * step waits on. Sent checks the requests the guide's clicks produce, and in three tests the 1-4
 * save point sent as the group hands on or ends.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The new player's guide past its first chapter and the guides of the battle nodes: each group
// walked as a user follows its arrows, from where the game starts it (the City's CheckGuide with
// the player's step_point, a node's first fight), against a world of the test's own.
[Collection("PlayerLoop")]
public class DungeonGuideTests
{
    /// <summary>
    /// The success status embedded in every stub reply of this file.
    /// </summary>
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string City = "City/anchorModule/";

    // Waits until the guide has run the step before next, then clicks the node it points at (the
    // Guide itself for a talker) once its arrow shows, where the step shows one.
    private static void Follow(int next, string path = "Guide", bool arrow = true)
    {
        // The guide must already have run the step before the one being followed, so Follow(19002,
        // ...) waits for 19001 first.
        TestGame.GuideRan(next - 1);
        GameObject go = TestGame.WaitFor(path);
        // Talker steps click the Guide node itself, and callers pass arrow false for targets that
        // show no arrow, so only the other steps wait for Guide/Arrow.
        if (path != "Guide" && arrow)
        {
            TestGame.WaitFor("Guide/Arrow");
        }
        // The condition never holds, so the loop runs for the whole 0.1 limit, giving the guide's
        // screen that time before the click.
        TestGame.RunUntil(() => false, 0.1f);
        TestGame.GuideBlocks();
        TestGame.Click(go);
    }

    // Taps through the guide's talkers up to each of these steps.
    private static void Talk(params int[] steps)
    {
        // Each step is followed on the Guide node with no arrow wait, in the order given.
        foreach (int step in steps)
        {
            Follow(step);
        }
    }

    // A battle reply of one hero a side that the player wins at once.
    private const string Battle = "\"battleInfo\": { \"akObj\": { \"serverid\": \"1\", \"userid\": \"10001\", \"nickName\": \"Tester\", \"power\": 100, \"skill_str\": \"\" }, "
        + "\"dfObj\": { \"serverid\": \"1\", \"userid\": \"20002\", \"nickName\": \"S\", \"power\": 90, \"skill_str\": \"\" }, "
        + "\"akArmy\": [ { \"hero_id\": 1, \"hp\": 100, \"maxHp\": 100, \"pos\": 1, \"userid\": \"10001\" } ], "
        + "\"dfArmy\": [ { \"hero_id\": 1, \"hp\": 10, \"maxHp\": 10, \"pos\": 1, \"userid\": \"npc-1\" } ], "
        + "\"result\": [], \"btResult\": \"ATTACKER\", \"rounds\": 0, \"battle_first\": 1, \"battle_key\": \"k\" }";

    // Chapter 66002 of six stages (201-206, the last two not yet beaten) and its copper box to claim,
    // after it the closed 66003: the list shows 66003 first, as the reply's order is reversed.
    private const string Chapters = "\"4-1\": { " + Ok + ", \"ctime\": 0, \"clean_time\": 0, \"listvo\": [ "
        + "{ \"dungeon_id\": 66002, \"is_open\": 1, \"cur_star\": 15, \"all_stars\": 18, \"change\": [1, 0, 0], \"npc_info\": [ "
        + "{ \"npc_id\": 201, \"degree\": 3, \"is_beat\": 1, \"show\": 1 }, { \"npc_id\": 202, \"degree\": 3, \"is_beat\": 1, \"show\": 1 }, { \"npc_id\": 203, \"degree\": 3, \"is_beat\": 1, \"show\": 1 }, "
        + "{ \"npc_id\": 204, \"degree\": 3, \"is_beat\": 1, \"show\": 1 }, { \"npc_id\": 205, \"degree\": 0, \"show\": 1 }, { \"npc_id\": 206, \"degree\": 0, \"show\": 1 } ] }, "
        + "{ \"dungeon_id\": 66003, \"is_open\": 0, \"cur_star\": 0, \"all_stars\": 30, \"change\": [0, 0, 0], \"npc_info\": [] } ] }, "
        + "\"4-7\": { " + Ok + ", \"herolist\": [ { \"hero_id\": 1, \"pos\": 1 } ] }, "
        + "\"4-2\": { " + Ok + ", \"silver\": 50, \"getexp\": 10, \"hero_soul\": 5, \"spoils\": [], \"rewardInfo\": [], " + Battle + " }";

    /// <summary>
    /// Six stronghold rows, 201 to 206, are generated 150 apart: 201 sits at 100,-150 and 206 at
    /// 100,-900. 66002 lists them as cpoint1 to cpoint6, and its copper_box 1,1001,1 matches the
    /// reward that 4-10 returns.
    /// </summary>
    private static readonly string[] ChapterTables =
    {
        "XmlDungeon", "<data id=\"66002\" name=\"D2\" mission_show_name=\"\" star_level=\"3,6,9\" all_stars=\"18\" bgm_music=\"b\" level_limit1=\"1\" copper_box=\"1,1001,1\" "
            + "cpoint1=\"201\" cpoint2=\"202\" cpoint3=\"203\" cpoint4=\"204\" cpoint5=\"205\" cpoint6=\"206\" />"
            + "<data id=\"66003\" name=\"D3\" mission_show_name=\"未開放\" star_level=\"3,6,9\" all_stars=\"30\" level_limit1=\"1\" />",
        "XmlStronghold", string.Concat(Enumerable.Range(201, 6).Select(id => "<data id=\"" + id + "\" name=\"S" + id + "\" star_num=\"3\" head_icon=\"h1\" difficulty=\"1\" coordinate=\"100,-" + (id - 200) * 150 + "\" army_ids_simple=\"1\" fire_scene=\"s\" fire_music=\"m\" fight_times=\"5\" />")),
        "XmlArmy", "<data id=\"1\" name=\"A\" monster_id=\"5\" boss_id=\"0\" />",
    };

    [Fact]
    public void TheDungeonsGuideFightsTheLastStagesClaimsTheCopperBoxAndShowsTheStarHeroToItsEnd()
    {
        // LoginReply(19000) gives the player the step point that starts this group in the City.
        // 66002's cur_star of 15 equals the star_need of the only XmlCollectStar row, and 4-18
        // answers with has 1 and star_id 1, that row's id. The battle's attacker has userid 10001,
        // the user_id the save point is later sent with.
        Server server = TestGame.Start(TestGame.LoginReply(19000) + ", " + Chapters
            + ", \"4-10\": { " + Ok + ", \"rewardvo\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 } ] }"
            + ", \"4-18\": { " + Ok + ", \"has\": 1, \"pnum\": 0, \"star_id\": 1 }",
            ChapterTables.Concat(new[] { "XmlTeach", TestGame.Talkers(80, 81, 82, 83, 84, 85, 86, 87, 88, 89, 257, 258, 259),
                "XmlCollectStar", "<data id=\"1\" star_need=\"15\" reward1=\"6,2,1\" reward2=\"6,2,1\" />" }).ToArray());
        try
        {
            TestGame.EnterCity();
            const string map = City + "Dungeon/DungeonMap(Clone)/";
            Follow(19001, "City/AnchorBottom/Navigations/Dungeon");
            // The list shows 66003 first, so index 1 is 66002.
            Follow(19002, City + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[1]");
            // Sprite 4 here and sprite 5 later are the fifth and sixth stage points, the two
            // stages of 66002 not yet beaten.
            Follow(19003, map + "backGround/CpointSprite(Clone)[4]");
            Follow(19004, map + "DungeonFightSelect(Clone)/NodeFightSelect/0/Fight");
            // Its battle ends, and on the map the guide goes on to the sixth stage.
            TestGame.Press("Battle/BattleNormalFinish(Clone)/Victory/Confirm");
            Talk(20005, 20006);
            Follow(20007, map + "backGround/CpointSprite(Clone)[5]");
            Follow(20008, map + "DungeonFightSelect(Clone)/NodeFightSelect/0/Fight");
            Talk(20011, 20012, 20013, 20015, 20016, 20017);
            // The battle's result is the game's own: its confirm returns to the map.
            TestGame.Press("Battle/BattleNormalFinish(Clone)/Victory/Confirm");
            Follow(20020, map + "Reward/CopperBox");
            Follow(20021, map + "DungeonBoxReward(Clone)/GetReward");
            // Claiming the copper box sends cstar 3, the first value of 66002's star_level 3,6,9.
            TestGame.Sent(server, "4-10", "{\"dungeon_id\":66002,\"cstar\":3}");
            Follow(20024, "RewardPopup(Clone)/Popup/Confirm");
            Follow(20025, map + "GoBack");
            Follow(20026);
            // The map has closed to the list, whose chapter the guide opens again.
            Assert.Null(TestGame.Find(map));
            Follow(20027, City + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[1]");
            Follow(21002);
            Follow(21003, map + "Reward/HeroIcon");
            // The star hero's popup is open, and its close closes it.
            Assert.NotNull(TestGame.WaitFor(map + "DungeonCollectStar(Clone)").GetComponent<DungeonCollectStar>());
            Follow(21004);
            Follow(21006, map + "DungeonCollectStar(Clone)/Background/Close");
            // The popup's removal is polled for before the assert.
            TestGame.RunUntil(() => TestGame.Find(map + "DungeonCollectStar(Clone)") == null);
            Assert.Null(TestGame.Find(map + "DungeonCollectStar(Clone)"));
            Follow(21007);
            // The guide is over, its last save point sent: the player is no longer new.
            TestGame.RunUntil(() => TestGame.Find("Guide") == null);
            TestGame.Sent(server, "1-4", "{\"user_id\":10001,\"step_id\":1020}");
            Assert.Null(TestGame.Find("Guide"));
            Assert.Equal(1, GlobalModel.GetUser().is_newer);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheFormationsGuideRelivesTheLeadThenTheDungeonsGuideFightsTwoStagesOnToTheShop()
    {
        // LoginReply(13000) starts the formation's group. 2-1 has the lead at level 3 with
        // relive_level 0, and 2-9 returns the same hero with relive_level 1.
        Server server = TestGame.Start(TestGame.LoginReply(13000) + ", " + Chapters
            + ", \"2-1\": { " + Ok + ", \"max\": 10, \"herolist\": [ { \"htid\": 1, \"hero_id\": 1, \"hero_level\": 3, \"hpos\": 1, \"is_on\": 1, \"num\": 1, \"relive_level\": 0, \"exp\": 0, \"awaken_skill\": [], \"awaken_equip\": {} } ] }"
            + ", \"2-9\": { " + Ok + ", \"heroinfo\": { \"htid\": 1, \"hero_id\": 1, \"hero_level\": 3, \"hpos\": 1, \"is_on\": 1, \"num\": 1, \"relive_level\": 1, \"exp\": 0, \"awaken_skill\": [], \"awaken_equip\": {} } }",
            ChapterTables.Concat(new[] { "XmlTeach", TestGame.Talkers(238, 68, 69, 70, 71, 72, 73, 74, 75, 76, 78),
                "XmlHero", "<data id=\"1\" name=\"Lead\" head_icon=\"h1\" quality=\"4\" level_exp=\"1\" awake_consume=\"1\" /><data id=\"2\" name=\"Mei\" head_icon=\"h2\" quality=\"4\" />",
                "XmlHeroLevelUp", "<data id=\"1\" lv1=\"100\" lv2=\"200\" lv3=\"300\" />",
                "XmlAwakeLevelUp", "<data id=\"1\" level_limit_lv1=\"1\" spend_resouce_lv1=\"9,0,100\" spend_oneself_lv1=\"0\" change_charter_lv1=\"0\" level_limit_lv2=\"1\" spend_resouce_lv2=\"9,0,100\" spend_oneself_lv2=\"0\" change_charter_lv2=\"0\" />" }).ToArray());
        try
        {
            TestGame.EnterCity();
            // The lead's body, its popup's only button (Relive), then the relive popup's Relive.
            Follow(13001, "City/AnchorBottom/Navigations/Formation");
            Follow(13002, City + "Formation/Lineup/HeroPanel/HeroBody/Grid/Body0");
            Follow(13004, "HeroPopup(Clone)/Border/Bottom/PopupBtnItemRenderer(Clone)/Button");
            Follow(13006, "HeroRelivePopup(Clone)/Border/Bottom/Relive");
            // The relive request names the lead by its htid 1.
            TestGame.Sent(server, "2-9", "{\"htid\":1}");
            Follow(13009);
            // The success popup is clicked as a whole, and arrow is false, so no arrow is waited
            // for.
            Follow(13010, "HeroReliveSuccPopup(Clone)", false);
            const string map = City + "Dungeon/DungeonMap(Clone)/";
            Follow(14001, "City/AnchorBottom/Navigations/Dungeon");
            Follow(14002, City + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[1]");
            Follow(14003, map + "backGround/CpointSprite(Clone)[2]");
            Follow(14004, map + "DungeonFightSelect(Clone)/NodeFightSelect/0/Fight");
            TestGame.Press("Battle/BattleNormalFinish(Clone)/Victory/Confirm");
            Follow(15005, map + "backGround/CpointSprite(Clone)[3]");
            Follow(15006, map + "DungeonFightSelect(Clone)/NodeFightSelect/0/Fight");
            Talk(15010, 15011, 15012, 15013, 15014, 15016, 15017, 15018);
            TestGame.Press("Battle/BattleNormalFinish(Clone)/Victory/Confirm");
            Follow(15020);
            // Back in the City, the guide points at the Shop's button, its save points sent.
            TestGame.RunUntil(() => TestGame.GuideStep == 16001);
            Assert.Equal(16001, TestGame.GuideStep);
            TestGame.Sent(server, "1-4", "{\"user_id\":10001,\"step_id\":1014}");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheFirstFightOfItsNodeRunsTheStarsGuideThroughTheNextAlertTheGoldBoxAndTheNodeAgain()
    {
        // Node 665010 opens chapter 66502 when it is first beaten; the player (no longer new) gets
        // the next chapter's alert.
        Server server = TestGame.Start("\"4-1\": { " + Ok + ", \"ctime\": 0, \"clean_time\": 0, \"listvo\": [ "
            + "{ \"dungeon_id\": 66501, \"is_open\": 1, \"cur_star\": 0, \"all_stars\": 3, \"change\": [0, 0, 0], \"npc_info\": [ { \"npc_id\": 665010, \"degree\": 0, \"show\": 1 } ] }, "
            + "{ \"dungeon_id\": 66502, \"is_open\": 0, \"cur_star\": 0, \"all_stars\": 3, \"change\": [0, 0, 0], \"npc_info\": [ { \"npc_id\": 665020, \"degree\": 0, \"show\": 0 } ] } ] }, "
            + "\"4-7\": { " + Ok + ", \"herolist\": [ { \"hero_id\": 1, \"pos\": 1 } ] }, "
            + "\"4-2\": { " + Ok + ", \"silver\": 50, \"getexp\": 10, \"hero_soul\": 5, \"spoils\": [], \"rewardInfo\": [], " + Battle + " }",
            "XmlDungeon", "<data id=\"66501\" name=\"D1\" mission_show_name=\"\" star_level=\"1,2,3\" all_stars=\"3\" bgm_music=\"b\" level_limit1=\"1\" gold_box=\"1,1001,1\" cpoint1=\"665010\" />"
                + "<data id=\"66502\" name=\"D2\" mission_show_name=\"\" star_level=\"1,2,3\" all_stars=\"3\" level_limit1=\"1\" cpoint1=\"665020\" />",
            "XmlStronghold", "<data id=\"665010\" name=\"S1\" star_num=\"3\" head_icon=\"h1\" difficulty=\"1\" coordinate=\"100,-300\" army_ids_simple=\"1\" fire_scene=\"s\" fire_music=\"m\" fight_times=\"5\" next_mission_id=\"66502\" />"
                + "<data id=\"665020\" name=\"S2\" star_num=\"3\" head_icon=\"h1\" difficulty=\"1\" coordinate=\"100,-600\" army_ids_simple=\"1\" fire_scene=\"s\" fire_music=\"m\" fight_times=\"5\" />",
            "XmlArmy", "<data id=\"1\" name=\"A\" monster_id=\"5\" boss_id=\"0\" />",
            "XmlTeach", TestGame.Talkers(122, 123, 124, 125, 126, 235, 236, 237));
        try
        {
            TestGame.EnterCity();
            // The player here comes from the sample world, and no step point is set, so these
            // first clicks are plain presses.
            TestGame.OpenFromCity("AnchorBottom/Navigations/Dungeon");
            const string map = City + "Dungeon/DungeonMap(Clone)/";
            TestGame.Press(City + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[1]");
            // Chapter 66501 has only cpoint1, so there is one CpointSprite clone and no index is
            // needed.
            TestGame.Press(map + "backGround/CpointSprite(Clone)");
            TestGame.Press(map + "DungeonFightSelect(Clone)/NodeFightSelect/0/Fight");
            // The talkers run after the fight is started and before its victory confirm.
            Talk(27003, 27004, 27005, 27007, 27008);
            TestGame.Press("Battle/BattleNormalFinish(Clone)/Victory/Confirm");
            // On the map: stay in the chapter, open the gold box, close it, then the node's
            // second card.
            Follow(27012, map + "DungeonNextAlert(Clone)/StayButton");
            Follow(27013, map + "Reward/GoldBox");
            // The box popup must carry a DungeonBoxRewardController.
            Assert.NotNull(TestGame.WaitFor(map + "DungeonBoxReward(Clone)").GetComponent<DungeonBoxRewardController>());
            Talk(27014, 27015);
            Follow(27016, map + "DungeonBoxReward(Clone)/Background/Close");
            TestGame.RunUntil(() => TestGame.Find(map + "DungeonBoxReward(Clone)") == null);
            Assert.Null(TestGame.Find(map + "DungeonBoxReward(Clone)"));
            // The map that the guide scrolls to the node is the screen's, clipped to the screen.
            Assert.Equal(Config.RealHeight, TestGame.Find(map + "Map").GetComponent<UIPanel>().baseClipRegion.w);
            Follow(27017, map + "backGround/CpointSprite(Clone)");
            Follow(27018);
            // Card 1 is the node's second card, which the 4-7 request below sends as type_army 2.
            Follow(27019, map + "DungeonFightSelect(Clone)/NodeFightSelect/1/Fight");
            TestGame.GuideEnds();
            // The second card's fight is asked for.
            TestGame.Sent(server, "4-7", "{\"dungeon_id\":66501,\"npc_id\":665010,\"type_army\":2}");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheFirstFightOfItsNodeRunsTheEquipGuideThroughTheFormationsGearAndItsStrengthen()
    {
        // LV and HPOS are filled per reply. 3-1 has the sword at level 1 on no hero (hpos 0), and
        // 3-19 has it at level 1 on position 1 after the one-key equip. 3-20 has it at level 2
        // after the strengthen.
        string sword = "{ \"etid\": 11, \"item_id\": 301, \"level\": LV, \"num\": 1, \"hpos\": HPOS, \"property_add\": {} }";
        // Node 662007 is the only stage of open chapter 66201, and its first fight starts the
        // equip group.
        Server server = TestGame.Start("\"4-1\": { " + Ok + ", \"ctime\": 0, \"clean_time\": 0, \"listvo\": [ "
            + "{ \"dungeon_id\": 66201, \"is_open\": 1, \"cur_star\": 0, \"all_stars\": 3, \"change\": [0, 0, 0], \"npc_info\": [ { \"npc_id\": 662007, \"degree\": 0, \"show\": 1 } ] }, "
            + "{ \"dungeon_id\": 66202, \"is_open\": 0, \"cur_star\": 0, \"all_stars\": 3, \"change\": [0, 0, 0], \"npc_info\": [] } ] }, "
            + "\"4-7\": { " + Ok + ", \"herolist\": [ { \"hero_id\": 1, \"pos\": 1 } ] }, "
            + "\"4-2\": { " + Ok + ", \"silver\": 50, \"getexp\": 10, \"hero_soul\": 5, \"spoils\": [], \"rewardInfo\": [], " + Battle + " }, "
            + "\"3-1\": { " + Ok + ", \"itemVO\": [ " + sword.Replace("LV", "1").Replace("HPOS", "0") + " ], \"max\": 50 }, "
            + "\"3-19\": { " + Ok + ", \"itemvo\": [ " + sword.Replace("LV", "1").Replace("HPOS", "1") + " ], \"treasurevo\": [] }, "
            + "\"3-20\": { " + Ok + ", \"itemvo\": " + sword.Replace("LV", "2").Replace("HPOS", "1") + ", \"proc_list\": [] }",
            "XmlDungeon", "<data id=\"66201\" name=\"D1\" mission_show_name=\"\" star_level=\"1,2,3\" all_stars=\"3\" bgm_music=\"b\" level_limit1=\"1\" cpoint1=\"662007\" />"
                + "<data id=\"66202\" name=\"D2\" mission_show_name=\"未開放\" star_level=\"1,2,3\" all_stars=\"3\" level_limit1=\"1\" />",
            "XmlStronghold", "<data id=\"662007\" name=\"S1\" star_num=\"3\" head_icon=\"h1\" difficulty=\"1\" coordinate=\"100,-300\" army_ids_simple=\"1\" fire_scene=\"s\" fire_music=\"m\" fight_times=\"5\" />",
            "XmlArmy", "<data id=\"1\" name=\"A\" monster_id=\"5\" boss_id=\"0\" />",
            "XmlItemArm", "<data id=\"301\" name=\"Sword\" head_icon=\"e1\" quality=\"2\" major_type=\"1\" minor_type=\"1\" base_attack=\"10\" strengthenfee_id=\"1\" />",
            "XmlReinforceFee", "<data id=\"1\" name=\"fee\" upgrade_cost_lv1=\"100\" upgrade_cost_lv2=\"200\" upgrade_cost_lv3=\"300\" />",
            "XmlTeach", TestGame.Talkers(105, 106, 107, 108, 150));
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/Navigations/Dungeon");
            const string map = City + "Dungeon/DungeonMap(Clone)/";
            TestGame.Press(City + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[1]");
            TestGame.Press(map + "backGround/CpointSprite(Clone)");
            TestGame.Press(map + "DungeonFightSelect(Clone)/NodeFightSelect/0/Fight");
            Talk(24004, 24005, 24006, 24007);
            TestGame.Press("Battle/BattleNormalFinish(Clone)/Victory/Confirm");
            // In the City: the Formation's one-key equip, the sword's popup, its strengthen.
            const string lineup = City + "Formation/Lineup/HeroPanel/";
            Follow(24009);
            Follow(24010, "City/AnchorBottom/Navigations/Formation");
            Follow(24012, lineup + "HeroAttribute/Attribute/AutoEquip");
            // One-key equip sends the lead's position 1, where the 3-19 reply puts the sword.
            TestGame.Sent(server, "3-19", "{\"pos\":1}");
            Follow(24014, lineup + "HeroEquip/Equip1");
            // The third button of the sword's popup opens the strengthen popup checked below.
            Follow(24016, "EquipBasePopup(Clone)/ButtonGrid/PopupBtnItemRenderer(Clone)[2]/Button");
            // The strengthen popup's automatic strengthen, then its return.
            const string popup = City + "Formation/EquipStrengthenPopup(Clone)/";
            Follow(24018, popup + "buttonGroup/AutomaticBtn");
            // The automatic strengthen names the sword by its etid 11.
            TestGame.Sent(server, "3-20", "{\"etid\":11}");
            Follow(24020, popup + "buttonGroup/ReturnBtn");
            // The popup's removal is polled for before the assert.
            TestGame.RunUntil(() => TestGame.Find(City + "Formation/EquipStrengthenPopup(Clone)") == null);
            Assert.Null(TestGame.Find(City + "Formation/EquipStrengthenPopup(Clone)"));
            // On to the Dungeon's chapter, where the guide ends.
            Follow(24021, "City/AnchorBottom/Navigations/Dungeon");
            Follow(24022, City + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[1]");
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // The sample world's player at this level, and its open conditions with one that starts this
    // guide at that level.
    private static string[] Opens(int level, int step, params string[] tables)
    {
        // Appends one XmlOpenConditions table: Fate at 1, HeroShowActivity at 5, and OpensAt's row
        // for "Guide" plus the step. So Opens(15, 53000, ...) ties Guide53000 to level 15 with
        // guide step 53000.
        return tables.Concat(new[] { "XmlOpenConditions", "<data id=\"Fate\" open_point=\"1\" point_out=\"\" guide_step=\"0\" /><data id=\"HeroShowActivity\" open_point=\"5\" point_out=\"\" guide_step=\"0\" />"
            + TestGame.OpensAt("Guide" + step, level, step) }).ToArray();
    }

    [Fact]
    public void TheEliteGuideOpensAsItsLevelComesAndPointsAtTheEliteTabItsChapterAndItsFight()
    {
        // LoginReply(0, 15) sets no step point and the level 15 that Opens ties to group 53000.
        // 4-4 lists elite 301 open and 302 closed.
        Server server = TestGame.Start(TestGame.LoginReply(0, 15)
            + ", \"4-4\": { " + Ok + ", \"proc\": [0, 3], \"listvo\": [ { \"elite_id\": 301, \"is_open\": 1 }, { \"elite_id\": 302, \"is_open\": 0 } ] }",
            Opens(15, 53000, "XmlEliteDungeon", "<data id=\"301\" name=\"E1\" head_icon=\"h1\" coins=\"10\" general_soul=\"1\" mission_rewards=\"1,1001,1\" recommend_elite=\"100\" open_mission_id=\"101\" />"
                + "<data id=\"302\" name=\"E2\" head_icon=\"h1\" coins=\"10\" general_soul=\"1\" mission_rewards=\"1,1001,1\" recommend_elite=\"100\" open_mission_id=\"102\" />"));
        try
        {
            // As the level-up popup closes: the guide's popup tells of the feature.
            TestGame.StartGuide();
            // The popup's Goto button shows no arrow, so arrow is false.
            Follow(53001, "Guide/Popup/Goto", false);
            Follow(53002, "City/AnchorBottom/Navigations/Dungeon");
            Follow(53004, City + "Dungeon/TabElite");
            // Index 1 is elite 301, the one the 4-8 request below names.
            Follow(53007, City + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[1]");
            Follow(53009, City + "Dungeon/DungeonEliteFight(Clone)/Fight");
            TestGame.Sent(server, "4-8", "{\"elite_id\":301}");
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheActivityDungeonsGuideOpensAsItsLevelComesAndPointsAtItsTabAndItsThirdDungeon()
    {
        // Three activity dungeons, each with open_lv 25 and proc 2; Opens ties group 57000 to
        // level 25.
        Server server = TestGame.Start(TestGame.LoginReply(0, 25)
            + ", \"4-11\": { " + Ok + ", \"listvo\": [ { \"dungeon_id\": 250001, \"proc\": 2 }, { \"dungeon_id\": 250002, \"proc\": 2 }, { \"dungeon_id\": 250004, \"proc\": 2 } ] }",
            Opens(25, 57000, "XmlActivityDungeon", string.Concat(new[] { 250001, 250002, 250004 }.Select(id => "<data id=\"" + id + "\" name=\"A" + id + "\" head_icon=\"h1\" army_ids_simple=\"1\" fight_times=\"2\" open_lv=\"25\" />"))));
        try
        {
            TestGame.StartGuide();
            Follow(57001, "Guide/Popup/Goto", false);
            Follow(57002, "City/AnchorBottom/Navigations/Dungeon");
            Follow(57004, City + "Dungeon/TabActivity");
            // Here index 2 is 250004, the third dungeon in the reply's order, as its 4-12 request
            // shows.
            Follow(57007, City + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[2]");
            // The third dungeon's fight is asked for, and the guide ends.
            TestGame.Sent(server, "4-12", "{\"dungeon_id\":250004}");
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // A hero of the player as the server sends it.
    private static string Hero(int htid, int heroId, int hpos, int isOn, int level = 3)
    {
        // Only the ids, position, is_on and level vary; level is 3 unless given, and every other
        // field is fixed.
        return "{ \"htid\": " + htid + ", \"hero_id\": " + heroId + ", \"hero_level\": " + level + ", \"hpos\": " + hpos + ", \"is_on\": " + isOn
            + ", \"num\": 1, \"relive_level\": 0, \"exp\": 0, \"awaken_skill\": [], \"awaken_equip\": {} }";
    }

    [Fact]
    public void TheShopsGuideDrawsAHeroThatTheFormationsGuidesLineUpAndStrengthen()
    {
        // LoginReply(16000, 5) starts the shop's group at level 5. In 2-1 the lead and Mei sit on
        // positions 1 and 2. Drawn (hero 3) and Food (hero 4, level 1) have hpos 0 and is_on 8.
        // 22-2 draws hero 3, 2-5 puts it on position 3, and 2-10 returns it at level 4.
        Server server = TestGame.Start(TestGame.LoginReply(16000, 5)
            + ", \"22-1\": { " + Ok + ", \"shopList\": [ { \"shopid\": 3101, \"downtime\": 3600, \"cur_num\": 0 }, { \"shopid\": 3102, \"downtime\": 0, \"gold_cost\": 280 } ] }"
            + ", \"22-2\": { " + Ok + ", \"heroinfo\": [ 3 ] }"
            + ", \"2-1\": { " + Ok + ", \"max\": 10, \"herolist\": [ " + Hero(1, 1, 1, 1) + ", " + Hero(2, 2, 2, 2) + ", " + Hero(3, 3, 0, 8) + ", " + Hero(4, 4, 0, 8, 1) + " ] }"
            + ", \"2-5\": { " + Ok + ", \"heroinfo\": [ " + Hero(3, 3, 3, 3) + " ] }"
            + ", \"2-10\": { " + Ok + ", \"heroinfo\": " + Hero(3, 3, 3, 3, 4) + " }",
            "XmlHerosShop", "<data id=\"3101\" name=\"Silver\" gift=\"\" /><data id=\"3102\" name=\"Gold\" gift=\"\" />",
            "XmlTeach", TestGame.Talkers(240),
            "XmlHero", "<data id=\"1\" name=\"Lead\" head_icon=\"h1\" quality=\"4\" level_exp=\"1\" /><data id=\"2\" name=\"Mei\" head_icon=\"h2\" quality=\"4\" level_exp=\"1\" />"
                + "<data id=\"3\" name=\"Drawn\" head_icon=\"h3\" quality=\"4\" level_exp=\"1\" /><data id=\"4\" name=\"Food\" head_icon=\"h4\" quality=\"2\" level_exp=\"1\" value_exp=\"10\" />",
            "XmlHeroLevelUp", "<data id=\"1\" lv1=\"100\" lv2=\"200\" lv3=\"300\" lv4=\"400\" />");
        try
        {
            TestGame.EnterCity();
            // The group gives its popup no data, and no talker has spoken yet: the guide shows neither.
            TestGame.GuideRan(16000);
            Assert.Null(TestGame.Find("Guide/Popup"));
            Assert.Null(TestGame.Find("Guide/Talker"));
            Follow(16001, "City/AnchorBottom/Navigations/Shop");
            Follow(16004, City + "Shop/PackageHeroCanvs/CenterCanvas/PackageHero1/Image");
            // PackageHero1 is the second package, so the draw names shop 3102, the one with
            // gold_cost 280 rather than a running downtime.
            TestGame.Sent(server, "22-2", "{\"shopid\":3102,\"buy_proc\":1}");
            Follow(16007, City + "Shop/ShopHeroShowWin(Clone)/Infomation/Close");
            // The Formation's third head (open at level 5) and its empty body, the backup's first
            // hero to line up.
            const string lineup = City + "Formation/Lineup/";
            Follow(17001, "City/AnchorBottom/Navigations/Formation");
            Follow(17003, lineup + "HeadPanel/ScrollView/ListContent/FormationHeadItemRenderer(Clone)[2]");
            Follow(17005, lineup + "HeroPanel/HeroBody/Grid/Body2");
            Follow(17006, City + "Formation/Backup/ScrollPanel/ListContent/FormationBackupHeroItemRenderer(Clone)/lineup");
            // Lining up sends the empty third position and the drawn hero's htid 3.
            TestGame.Sent(server, "2-5", "{\"pos\":3,\"htid\":3}");
            // Its body again: the popup's second button strengthens it with the food hero.
            Follow(18005, lineup + "HeroPanel/HeroBody/Grid/Body2");
            Follow(18007, "HeroPopup(Clone)/Border/Bottom/PopupBtnItemRenderer(Clone)[1]/Button");
            Follow(18008);
            Follow(18009, "HeroStrengthenPopup(Clone)/Border/Bottom/HeroAutoAdd");
            Follow(18010, "HeroStrengthenPopup(Clone)/Border/Bottom/HeroStrengthen");
            // istr "4" names the food hero by its htid 4, and the reply raises hero 3 from level 3
            // to 4.
            TestGame.Sent(server, "2-10", "{\"htid\":3,\"stype\":1,\"istr\":\"4\"}");
            // The guide goes on to the Dungeon's button, its save point sent.
            TestGame.RunUntil(() => TestGame.GuideStep == 19001);
            Assert.Equal(19001, TestGame.GuideStep);
            TestGame.Sent(server, "1-4", "{\"user_id\":10001,\"step_id\":1016}");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
