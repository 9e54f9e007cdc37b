using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

// The new player's guide, from Create through its first battles to the Formation and the Dungeon,
// followed as a user does: a tap on each talker, a click on each node that the guide highlights.
[Collection("PlayerLoop")]
public class NewPlayerGuideTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string Module = "City/anchorModule/";

    // The XmlTeach rows that groups 9000-12000 read: talkers, cards and battles of one hero, the scenes.
    private static string Teach()
    {
        int[] talkers = { 4, 6, 7, 8, 10, 12, 34, 14, 16, 18, 35, 21, 22, 246, 248, 250, 252, 254, 23, 27, 28, 39, 40, 41, 42, 43, 44, 45, 47, 48, 49, 66, 51, 52, 53, 54, 55, 58, 60, 62, 63, 67 };
        int[] cards = { 3, 9, 11, 13, 15, 17, 245, 247, 249, 251, 253, 31, 38, 57, 59 };
        return TestGame.Talkers(talkers.Concat(cards).ToArray())
            + "<data id=\"1\" sence_set=\"s\" /><data id=\"29\" sence_set=\"s\" />"
            + "<data id=\"2\" fight_m=\"1:1\" /><data id=\"19\" fight_m=\"1:1\" /><data id=\"30\" fight_m=\"1:1\" />";
    }

    // A hero of the player as the server sends it: the sample's hero 1 leads, its hero 2 is spare.
    private static string Hero(int id, int hpos, int isOn)
    {
        return "{ \"htid\": " + id + ", \"hero_id\": " + id + ", \"hero_level\": 1, \"hpos\": " + hpos + ", \"is_on\": " + isOn + ", \"awaken_skill\": [], \"awaken_equip\": {} }";
    }

    // An open chapter of the Dungeon list; npcs is its stages (npc_info), from the first one's npc_id.
    private static string Chapter(int id, string npcs)
    {
        return "{ \"dungeon_id\": " + id + ", \"is_open\": 1, \"cur_star\": 0, \"all_stars\": 30, \"change\": [0, 0, 0], \"npc_info\": [ { \"npc_id\": " + npcs + ", \"fight\": 0, \"show\": 1 } ] }";
    }

    private static string Stronghold(int id)
    {
        return "<data id=\"" + id + "\" name=\"S" + id + "\" star_num=\"3\" head_icon=\"h1\" coordinate=\"100,-300\" army_ids_simple=\"1\" fire_scene=\"s\" fire_music=\"m\" fight_times=\"5\" />";
    }

    // Runs the game, tapping the guide's talkers, until the guide waits at this step.
    private static void Follow(int step)
    {
        TestGame.RunUntil(() =>
        {
            GameObject talker = TestGame.Find("Guide");
            if (talker != null && talker.GetComponent<BoxCollider>().enabled)
            {
                TestGame.Click(talker);
            }
            return TestGame.GuideStep == step;
        }, 60f);
        Assert.Equal(step, TestGame.GuideStep);
        TestGame.GuideBlocks();
    }

    [Fact]
    public void ANewPlayerFollowsTheGuideFromCreateThroughTheFormationAndTheDungeon()
    {
        Server server = TestGame.Start("\"99-1\": { " + Ok + ", \"info\": { \"type\": \"ok\", \"status\": 1, \"server_id\": 1, \"user_id\": 10001,"
            + " \"user_name\": \"tester\", \"p_name\": \"test\", \"p_uid\": \"tester\", \"p_status\": 0, \"is_ios_version\": 0, \"is_ios_update\": 0,"
            + " \"is_ios_url\": \"\", \"check_key\": \"local\" } }, " + TestGame.LoginReply(9000) + ", "
            + "\"1-5\": { " + Ok + ", \"battleInfo\": { \"akObj\": { \"serverid\": \"1\", \"userid\": \"10001\", \"nickName\": \"Tester\", \"power\": 100, \"skill_str\": \"\" }, "
            + "\"dfObj\": { \"serverid\": \"1\", \"userid\": \"20002\", \"nickName\": \"Bandits\", \"power\": 90, \"skill_str\": \"\" }, \"akArmy\": [], \"dfArmy\": [], "
            + "\"result\": [], \"btResult\": \"ATTACKER\", \"rounds\": 0, \"battle_first\": 1, \"battle_key\": \"k\" } }, "
            + "\"4-1\": { " + Ok + ", \"ctime\": 0, \"clean_time\": 0, \"listvo\": [ " + Chapter(1, "101, \"degree\": 1, \"fight\": 0, \"show\": 1 }, { \"npc_id\": 102, \"degree\": 0") + ", "
            + Chapter(2, "201, \"degree\": 0") + " ] }, "
            + "\"2-1\": { " + Ok + ", \"herolist\": [ " + Hero(1, 1, 1) + ", " + Hero(2, 0, 8) + " ], \"max\": 10 }, "
            + "\"2-5\": { " + Ok + ", \"heroinfo\": [ " + Hero(2, 2, 1) + " ] }",
            "XmlTeach", Teach(),
            "XmlDungeon", "<data id=\"1\" name=\"D1\" star_level=\"3,6,9\" level_limit1=\"1\" cpoint1=\"101\" cpoint2=\"102\" /><data id=\"2\" name=\"D2\" star_level=\"3,6,9\" level_limit1=\"1\" cpoint1=\"201\" />",
            "XmlStronghold", Stronghold(101) + Stronghold(102) + Stronghold(201) + Stronghold(661001));
        try
        {
            const string form = "Login/AccountWindow(Clone)/NormalGame/Login/";
            TestGame.Press("Login/Bottom/AccountButton");
            TestGame.Type(TestGame.WaitFor(form + "Form/Username/Input"), "tester");
            TestGame.Type(TestGame.WaitFor(form + "Form/Password/Input"), "secret");
            TestGame.Press(form + "Login");
            TestGame.RunUntil(() => TestGame.Find(form) == null);
            TestGame.Press("Login/Bottom/EnterButton");
            TestGame.Press("Create/AnchorBottom/NextStep");
            TestGame.Press("Create/AnchorBottom/Create");
            // Load opens the guide on its first step, the first battle's caption.
            TestGame.WaitFor("Guide/GuideText1(Clone)");

            // The first battle, the second and its reward; then the Formation: the second head
            // centres its body, whose click opens the backup list, where the spare hero lines up.
            Follow(10022);
            TestGame.Press("Battle/BattleNormalFinish(Clone)/Victory/Confirm");
            Follow(11001);
            TestGame.Press("City/AnchorBottom/Navigations/Formation");
            Follow(11003);
            TestGame.Press(Module + "Formation/Lineup/HeadPanel/ScrollView/ListContent/FormationHeadItemRenderer(Clone)[1]");
            Follow(11005);
            Assert.Equal(2, ModelManager.GetModel<FormationModel>().selectHero.hpos);
            TestGame.Press(Module + "Formation/Lineup/HeroPanel/HeroBody/Grid/Body1");
            Follow(11006);
            TestGame.Press(Module + "Formation/Backup/ScrollPanel/ListContent/FormationBackupHeroItemRenderer(Clone)/lineup");
            TestGame.Sent(server, "2-5", "{\"pos\":2,\"htid\":2}");

            // The Dungeon: the older chapter (listed last) opens its map, its second stage its
            // fight, whose battle the guide talks through to its reward.
            Follow(12001);
            TestGame.Press("City/AnchorBottom/Navigations/Dungeon");
            Follow(12002);
            TestGame.Press(Module + "Dungeon/ScrollView/ListContent/DungeonsItemRenderer(Clone)[1]");
            Follow(12003);
            TestGame.Press(Module + "Dungeon/DungeonMap(Clone)/backGround/CpointSprite(Clone)[1]");
            Follow(12004);
            TestGame.Press(Module + "Dungeon/DungeonMap(Clone)/DungeonFightSelect(Clone)/NodeFightSelect/0/Fight");
            Follow(12019);
            Assert.Contains(server.Received, r => r.StartsWith("4-2 ") && r.Contains("\"dungeon_id\":1,\"npc_id\":102,"));
            TestGame.Press("Battle/BattleNormalFinish(Clone)/Victory/Confirm");
            // 12020, the last step, goes on to the next group.
            Follow(13001);
            Assert.Equal(Enumerable.Range(1001, 10).ToArray(), server.Received.Where(r => r.StartsWith("1-4 "))
                .Select(r => (int)JsonNode.Parse(r.Substring(r.IndexOf('{')))["step_id"]).ToArray());
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
