using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The guide groups that open with a feature and go through the Activity list, the Arena and
// MoreActivity: each started by its XmlOpenConditions row at the player's level (3), its screens
// given their data, and its arrows followed to the group's last step.
[Collection("PlayerLoop")]
public class ActivityGuideTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string City = "City/anchorModule/";

    // The server with these replies and tables, the feature's row opening at level 3 with the
    // group's first step, in the City; the group starts as the feature opens and its popup's Goto
    // runs its steps. Then the test; the guide is gone at the group's last step.
    private static void Play(string feature, int step, string replies, string[] tables, Action<Server> test)
    {
        Server server = TestGame.Start(replies, new[] { "XmlOpenConditions", TestGame.OpensAt(feature, 3, step) }.Concat(tables).ToArray());
        try
        {
            TestGame.StartGuide();
            Next(step, "Guide/Popup/Goto");
            test(server);
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // Once the guide's step has run, clicks the node that it points at (a path under the UI root,
    // or a node), and sees the guide go on.
    private static void Next(int step, Func<GameObject> node)
    {
        TestGame.GuideRan(step, 5f);
        TestGame.RunUntil(() => false, 0.1f);
        TestGame.GuideBlocks();
        TestGame.Click(node());
        TestGame.RunUntil(() => TestGame.GuideStep > step + 1, 5f);
        Assert.True(TestGame.GuideStep > step + 1, "step " + step + " does not go on");
    }

    private static void Next(int step, string path)
    {
        Next(step, () => TestGame.WaitFor(path));
    }

    // Taps through the talker of the step.
    private static void Talk(int step)
    {
        Next(step, "Guide");
    }

    // The Activity list's row of this game, once it shows: its image is the node the guide points at.
    private static GameObject Row(string game)
    {
        UIActivityItemRenderer row = null;
        TestGame.RunUntil(() => (row = UIRoot.list[0].GetComponentsInChildren<UIActivityItemRenderer>().FirstOrDefault(r => (r.Data as ActivityValue)?.module == game)) != null);
        Assert.NotNull(row);
        return row.transform.Find("Image").gameObject;
    }

    [Fact]
    public void LockDemonTowerGroup()
    {
        string floor = "<data tower_floor=\"{0}\" cover_npc=\"1\" tower_name=\"F{0}\" tower_army=\"1\" army_level=\"1\" bg_show=\"t{0}\" />";
        Play("LockDemonTower", 58000, "\"8-1\": { " + Ok + ", \"cur\": 2, \"max\": 5, \"reset_num\": 1, \"num\": 3, \"gold\": 10, \"status\": 0, \"left_time\": 0 }, "
            + "\"25-19\": { " + Ok + ", \"type\": 0, \"buyid\": 0, \"coldtime\": 0 }",
            new[] { "XmlTower", string.Format(floor, 1) + string.Format(floor, 2) + string.Format(floor, 3) }, server =>
        {
            Next(58001, "City/AnchorBottom/Navigations/Activity");
            Next(58003, () => Row("LockDemonTower"));
            LockDemonTowerModule tower = TestGame.WaitFor(City + "LockDemonTower").GetComponent<LockDemonTowerModule>();
            Next(58006, () => tower.harfBodyRender.transform.Find("Body").gameObject);
        });
    }

    [Fact]
    public void SignGroup()
    {
        string sign = "\"24-3\": { " + Ok + ", \"ctime\": 3600, \"dayAwardList\": [ { \"day\": 1, \"flag\": 2, \"award\": [ { \"bid\": 9, \"id\": 1, \"num\": 500 } ] }, "
            + "{ \"day\": 2, \"flag\": 3, \"award\": [ { \"bid\": 9, \"id\": 2, \"num\": 20 } ] } ] }, \"24-4\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
        Play("Sign", 51000, sign, new[] { "XmlTeach", TestGame.Talkers(151), "XmlResourceBaseCell", "<data id=\"1\" name=\"Silver\" quality=\"2\" head_icon=\"silver\" /><data id=\"2\" name=\"Gold\" quality=\"3\" head_icon=\"gold\" />" }, server =>
        {
            Next(51001, "City/AnchorTop/SubNavigations/MoreActivity");
            GameObject popup = TestGame.WaitFor(City + "MoreActivity/Sign/LevelGiftModule(Clone)/Popup");
            // The first day, to claim, of the sign-in list's rows.
            Next(51003, () => popup.GetComponentsInChildren<LevelGiftItemRenderer>()[0].transform.Find("BtnReward").gameObject);
            TestGame.Sent(server, "24-4", "{\"day\":1}");
            Next(51006, "RewardPopup(Clone)/Popup/Confirm");
            Talk(51007);
        });
    }

    // A won battle of one hero a side, with three cards to draw from.
    private const string Battle = "\"rewardInfo\": [ { \"bid\": 9, \"id\": 99902, \"num\": 5 }, { \"bid\": 9, \"id\": 99902, \"num\": 6 }, { \"bid\": 9, \"id\": 99902, \"num\": 7 } ], \"spoils\": [], "
        + "\"battleInfo\": { \"akObj\": { \"serverid\": \"1\", \"userid\": \"10001\", \"nickName\": \"Tester\", \"power\": 100, \"skill_str\": \"\" }, "
        + "\"dfObj\": { \"serverid\": \"1\", \"userid\": \"20002\", \"nickName\": \"Rival\", \"power\": 90, \"skill_str\": \"\" }, "
        + "\"akArmy\": [ { \"hero_id\": 1, \"hp\": 100, \"maxHp\": 100, \"pos\": 1, \"userid\": \"10001\" } ], "
        + "\"dfArmy\": [ { \"hero_id\": 1, \"hp\": 10, \"maxHp\": 10, \"pos\": 1, \"userid\": \"npc-1\" } ], "
        + "\"result\": [], \"btResult\": \"ATTACKER\", \"rounds\": 0, \"battle_first\": 1, \"battle_key\": \"k\" }";

    [Fact]
    public void SnatchTreasureGroup()
    {
        Func<int, string, string> frags = (id, nums) => "{ \"treaid\": " + id + ", \"tpye\": 1, \"frag\": [ "
            + string.Join(", ", nums.Select((n, i) => "{ \"etid\": " + (i + 1) + ", \"item_id\": " + (id * 10 + i + 1) + ", \"num\": " + n + " }")) + " ] }";
        Func<string, string> list = nums => "{ " + Ok + ", \"times\": 0, \"num\": 5, \"fragment\": [ " + frags(501, nums) + ", " + frags(502, "112") + " ] }";
        Func<int, string> enemy = id => "{ \"id\": " + id + ", \"name\": \"E" + id + "\", \"steal_type\": 2, \"level\": 3, \"steal_chance_desc\": \"high\", \"hero\": \"1\", \"fn\": \"100\" }";
        string fragments = string.Concat(new int[] { 5011, 5012, 5013, 5021, 5022, 5023 }.Select(i => "<data id=\"" + i + "\" name=\"F" + i + "\" head_icon=\"f" + i + "\" quality=\"4\" />"));
        Play("SnatchTreasure", 50000, "\"16-1\": [ " + list("110") + ", " + list("111") + " ], \"16-2\": { " + Ok + ", \"userlist\": [ " + enemy(7) + ", " + enemy(8) + " ] }, "
            + "\"16-3\": { " + Ok + ", \"get_frag\": 1, " + Battle + " }, \"16-6\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }",
            new[] { "XmlTeach", TestGame.Talkers(144),
                "XmlItemTreasure", "<data id=\"501\" name=\"Red Hare\" head_icon=\"t501\" quality=\"4\" minor_type=\"6\" /><data id=\"502\" name=\"Dilu\" head_icon=\"t502\" quality=\"3\" minor_type=\"6\" />",
                "XmlItemTreasureFragment", fragments }, server =>
        {
            Next(50001, "City/AnchorBottom/Navigations/Activity");
            Next(50003, () => Row("SnatchTreasure"));
            GameObject snatch = TestGame.WaitFor(City + "SnatchTreasure");
            // The first treasure's missing fragment asks who holds it.
            Next(50006, () => snatch.GetComponentsInChildren<UISnatchTreasureBodyItemRenderer>()[0].transform.Find("frag2").gameObject);
            TestGame.Sent(server, "16-2", "{\"fragmentid\":5013}");
            Next(50009, () => TestGame.WaitFor(City + "SnatchTreasure/Enemy").GetComponentsInChildren<UISnatchTreasureEnemyItemRenderer>()[0].transform.Find("Snatch").gameObject);
            TestGame.Sent(server, "16-3", "{\"fragmentid\":5013,\"steal_type\":2,\"steal_id\":7}");
            Next(50011, () => TestGame.WaitFor("Battle/BattleDragFinish(Clone)/Victory/Items").GetComponentsInChildren<UIBattleDrawItemRender>()[1].gameObject);
            Next(50012, "Battle/BattleDragFinish(Clone)/Button/Confirm");
            Next(50013, City + "SnatchTreasure/Treasure/Bottom/Compose");
            TestGame.Sent(server, "16-6", "{\"treasureid\":501,\"num\":1}");
            Next(50016, () => TestGame.WaitFor("TreasureUnionPopup(Clone)").GetComponentInChildren<PopupBtnItemRendererController>().transform.Find("Button").gameObject);
            Talk(50017);
        });
    }

    // A formation of the player: composed and in use when combine is 1.
    private static string Tactics(int tid, int fid, int combine, int level = 1)
    {
        return "{ \"tid\": " + tid + ", \"fid\": " + fid + ", \"level\": " + level + ", \"exp\": 0, \"combine\": " + combine + ", \"is_on\": " + combine + " }";
    }

    [Fact]
    public void TacticsGroup()
    {
        string formation = "<data id=\"{0}\" name=\"F{0}\" body_img=\"f{0}\" swing_type=\"1,1\" quality=\"2\" max_level=\"10\" levelup_exp=\"1\" formation_type=\"A\" formation_att=\"1:1\" fragment_nums=\"5\" />";
        string fragments = "{ \"etid\": 71, \"item_id\": 8011, \"num\": 5 }, { \"etid\": 72, \"item_id\": 8021, \"num\": 5 }";
        string explore = "\"35-1\": { " + Ok + ", \"dstatus\": 1, \"area_id\": 1, \"ctime\": 600, \"nexttime\": 60, \"battle_num\": 100, \"paper\": 10, \"eventlist\": [], \"adventurelist\": [], "
            + "\"arealist\": [ { \"area_id\": 1, \"opened\": 1, \"status\": 1, \"time\": 600 }, { \"area_id\": 2, \"opened\": 1, \"status\": 0 } ] }";
        Play("Tactics", 68000, "\"31-1\": { " + Ok + ", \"formList\": [ " + Tactics(61, 801, 0) + ", " + Tactics(62, 802, 0) + " ], \"fargmentList\": [ " + fragments + " ] }, "
            + "\"31-2\": { " + Ok + ", \"formList\": [ " + Tactics(61, 801, 1) + " ] }, \"31-10\": { " + Ok + ", \"formList\": [ " + Tactics(61, 801, 1, 2) + " ] }, " + explore,
            new[] { "XmlTeach", TestGame.Talkers(159, 160, 161, 164), "XmlFormation", string.Format(formation, 801) + string.Format(formation, 802),
                "XmlFormationFragment", "<data id=\"8011\" name=\"P1\" quality=\"2\" formation_exp=\"10\" formation_id=\"801\" /><data id=\"8021\" name=\"P2\" quality=\"2\" formation_exp=\"10\" formation_id=\"802\" />",
                "XmlHeroLevelUp", "<data id=\"1\" lv1=\"100\" lv2=\"200\" />" }, server =>
        {
            Next(68001, "City/AnchorBottom/SubNavigations/Tactics");
            Talk(68002);
            Next(68003, City + "Tactics/Check/Top/Compose");
            TestGame.Sent(server, "31-2", "{\"fargment_id\":8011}");
            Next(68005, City + "Tactics/Menu/TabStrengthen");
            Next(68007, City + "Tactics/Strengthen/Bottom/Fragment/Confirm");
            Next(68009, () => TestGame.WaitFor(City + "Tactics").GetComponentInChildren<UITacticsUseFragmentPopup>().transform.Find("Confirm").gameObject);
            TestGame.Sent(server, "31-10", "{\"tid\":61,\"fargment_tid\":72,\"num\":1,\"tick\":0}");
            Talk(68011);
            Next(68012, "City/AnchorBottom/SubNavigations/Stone");
            TestGame.WaitFor(City + "Stone");
            Talk(68013);
            Next(68014, "City/AnchorBottom/Navigations/Activity");
            Next(68016, () => Row("Explore"));
            // The second of the explore map's nodes.
            Next(68018, () => TestGame.WaitFor(City + "Explore/Content/ScrollView/Layout").GetComponentsInChildren<UIExploreNodeRender>()[1].gameObject);
            Talk(68019);
        });
    }
}
