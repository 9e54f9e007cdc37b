using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The guides of the features of the Training list, each started as its feature opens at the
// player's level (an XmlOpenConditions row with the guide's first step, which CityModel.CheckGuide
// runs), with its screen's data, and followed by clicking the nodes that it points at to its last
// step.
[Collection("PlayerLoop")]
public class TrainingGuideTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string City = "City/anchorModule/";

    // The City reads EquipForce's row; the feature opens at the sample player's level (3).
    private static string Opens(string feature, int step)
    {
        return "<data id=\"EquipForce\" name=\"E\" open_point=\"10\" point_out=\"\" />" + OpensAt(feature, 3, step);
    }

    // In the City of a world with these replies and tables, the guide starts as the level-up
    // popup's close starts it; then the test follows it.
    private static void Guide(string replies, string[] tables, Action<Server> test)
    {
        Server server = TestGame.Start(replies, tables);
        try
        {
            StartGuide();
            test(server);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // The feature's popup closes; the guide points at the City's Training button, then (its step
    // render) at the feature's row of the Training list, which opens the feature.
    private static void ToTraining(string feature, int render)
    {
        TestGame.Click(TestGame.WaitFor("Guide/Popup/Goto"));
        GuideBlocks();
        TestGame.Click(TestGame.WaitFor("City/AnchorBottom/Navigations/Training"));
        GuideRan(render);
        GuideBlocks();
        Transform list = TestGame.WaitFor(City + "Training/ScrollView/ListContent").transform;
        TestGame.Click(Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Image")).First(t => t.GetComponent<UISprite>().spriteName == feature).gameObject);
        TestGame.WaitFor(City + feature);
    }

    [Fact]
    public void DaoHengsGuideOpensItFromItsTrainingRowAndTalks()
    {
        Func<int, string> hero = id => "{ \"hero_id\": " + id + ", \"race\": 1, \"quality\": 3, \"daoheng_lv\": 1, \"is_have\": 1, \"now_exp\": 20, \"need_exp\": 100, \"baoji\": \"5%\", \"is_bj\": 0 }";
        string replies = "\"27-2\": { " + Ok + ", \"heroShenmoList\": [ " + hero(1) + ", " + hero(2) + " ] }, "
            + "\"27-1\": { " + Ok + ", \"foodList\": [ { \"id\": 7, \"item_id\": 7, \"award_exp\": 30, \"num\": 2 }, { \"id\": 8, \"item_id\": 8, \"award_exp\": 50, \"num\": 1 } ] }";
        string[] tables =
        {
            "XmlOpenConditions", Opens("DaoHeng", 55000), "XmlTeach", Talkers(152),
            "XmlHero", "<data id=\"1\" name=\"A\" head_icon=\"h1\" body_img=\"b1\" quality=\"3\" improvement=\"1\" /><data id=\"2\" name=\"B\" head_icon=\"h2\" body_img=\"b2\" quality=\"3\" improvement=\"1\" />",
            "XmlImprovement", "<data id=\"1\" name=\"I\" spend_exp=\"0,0|1,100|2,200\" get_attribute=\"1,1_10|2,1_20\" />",
            "XmlNumericBaseCell", "<data id=\"1\" display=\"Attack\" num_type=\"1\" />"
        };
        Guide(replies, tables, server =>
        {
            ToTraining("DaoHeng", 55003);
            Shows(City + "DaoHeng/DaoHengCanvas/Bottom/LabelExp", "20/100");
            GuideTalks(152);
            GuideEnds();
        });
    }

    [Fact]
    public void FatesGuideLightsTheBallOfTheLevelThenShowsTheAttributes()
    {
        string replies = "\"5-1\": { " + Ok + ", \"fate_level\": 1, \"star\": 30 }, \"5-2\": { " + Ok + ", \"fate_level\": 2, \"star\": 20 }";
        string fates = string.Concat(Enumerable.Range(1, 8).Select(i => "<data fate_level=\"" + i + "\" name=\"F" + i + "\" fate_icon=\"f\" star_cost=\"10\" coins_cost=\"100\" fate_supply_c=\"1,100\" />"));
        Guide(replies, new[] { "XmlOpenConditions", Opens("Fate", 56000), "XmlTeach", Talkers(148), "XmlFate", fates }, server =>
        {
            ToTraining("Fate", 56003);
            // The ball that the guide points at is the one of the player's level, which the screen lights.
            GuideRan(56006);
            GameObject ball = TestGame.Find(City + "Fate").GetComponentsInChildren<UIFateBallItemRenderer>().First(b => ((FateBallValue)b.Data).ball_id == 1).gameObject;
            TestGame.Click(ball);
            Sent(server, "5-2", "{}");
            Shows(City + "Fate/Costs/Stars/StarsValue", "X20");
            // Then the attributes, with a tap on the guide.
            FollowGuide(56008, "Guide");
            GuideTalks(148);
            GuideEnds();
        });
    }

    [Fact]
    public void GhostsGuidePointsAtTheRewardsButtonWhichOpensThem()
    {
        string choose = "\"choose\": [ { \"pos\": 1, \"targetid\": 101, \"status\": 0 }, { \"pos\": 2, \"targetid\": 102, \"status\": 0 } ]";
        string replies = "\"7-1\": { " + Ok + ", \"gold\": 10, \"cur\": 0, \"max\": 2, \"num\": 5, \"target\": { \"title\": \"T\", \"list\": [] }, " + choose + ", \"ghost_gas\": 3 }, "
            + "\"7-4\": { " + Ok + ", \"change\": [], \"gold\": 20 }";
        string[] tables =
        {
            "XmlOpenConditions", Opens("Ghost", 60000), "XmlTeach", Talkers(149),
            "XmlGhost", "<data id=\"101\" name=\"G1\" ghost_head_icon=\"g1\" /><data id=\"102\" name=\"G2\" ghost_head_icon=\"g2\" />"
        };
        Guide(replies, tables, server =>
        {
            ToTraining("Ghost", 60003);
            FollowGuide(60005, City + "Ghost/GhostChoose/BottomInfo/Reward");
            // The screen's rewards open and ask for their list.
            TestGame.WaitFor(City + "Ghost/rewardPanel");
            Sent(server, "7-4", "{}");
            GuideTalks(149);
            GuideEnds();
        });
    }

    [Fact]
    public void CollectActivitysGuidePointsAtTheEquipmentTabWhichShowsTheEquipment()
    {
        string replies = "\"27-2\": { " + Ok + ", \"heroShenmoList\": [ { \"hero_id\": 1, \"quality\": 3, \"is_have\": 1, \"activate\": 0 }, { \"hero_id\": 2, \"quality\": 2, \"is_have\": 1, \"activate\": 1 } ] }, "
            + "\"36-1\": { " + Ok + ", \"data\": [ { \"id\": 501, \"level\": 1, \"activate\": 0 }, { \"id\": 502, \"level\": 1, \"activate\": 0 } ] }, "
            + "\"36-9\": { " + Ok + ", \"info\": { \"data\": [], \"content\": [] } }";
        string[] tables =
        {
            "XmlOpenConditions", Opens("CollectActivity", 69000) + "<data id=\"HeroCollect\" name=\"H\" open_point=\"1\" /><data id=\"EquipCollect\" name=\"E\" open_point=\"1\" />",
            "XmlTeach", Talkers(165),
            "XmlHero", "<data id=\"1\" name=\"A\" head_icon=\"h1\" quality=\"3\" list_attribute=\"1,100:cost,12093,5:cost,99901,1000\" /><data id=\"2\" name=\"B\" head_icon=\"h2\" quality=\"2\" list_attribute=\"1,50:cost,12093,3:cost,99901,500\" />",
            "XmlItemArm", "<data id=\"501\" name=\"Sword\" head_icon=\"s\" quality=\"3\" list_attribute3=\"1,30\" list_attribute4=\"cost,12093,2|cost,99901,100\" />"
                + "<data id=\"502\" name=\"Spear\" head_icon=\"p\" quality=\"3\" list_attribute3=\"1,20\" list_attribute4=\"cost,12093,2|cost,99901,100\" />",
            "XmlItemDirect", "<data id=\"12093\" name=\"Soul\" head_icon=\"soul\" quality=\"1\" />",
            "XmlNumericBaseCell", "<data id=\"1\" display=\"Attack\" num_type=\"1\" />"
        };
        Guide(replies, tables, server =>
        {
            ToTraining("CollectActivity", 69003);
            const string first = City + "CollectActivity/ItemPanel/Grid/HeroBuffItemRenderer(Clone)[0]/Buff/Label";
            Shows(first, "Attack+100");
            // The guide points at the second tab, the equipment's.
            FollowGuide(69005, City + "CollectActivity/TopCanvas/Tab/Grid/ToggleTab(Clone)[1]");
            Shows(first, "Attack+30");
            Shows(City + "CollectActivity/ItemPanel/Grid/HeroBuffItemRenderer(Clone)[1]/Buff/Label", "Attack+20");
            GuideTalks(165);
            GuideEnds();
        });
    }

    [Fact]
    public void TreasureStonesGuideGoesOnToAttributeGamesPopupAndRow()
    {
        string open = Opens("TreasureStone", 79000) + "<data id=\"AttributeGame\" name=\"A\" open_point=\"1\" point_out=\"\" point_out_desc=\"Next\" />";
        string replies = "\"41-1\": { " + Ok + ", \"natureFlag\": 0, \"info\": { \"num_free\": 1, \"num_cost\": 0, \"score\": 5, \"score_award\": [], \"route\": [], \"attribute\": [] } }";
        Guide(replies, new[] { "XmlOpenConditions", open, "XmlTeach", Talkers(264, 263) }, server =>
        {
            ToTraining("TreasureStone", 79003);
            // A talker, then AttributeGame's popup, and the guide takes the Training list again.
            GuideTalks(264);
            Shows("Guide/Popup/Description", "[ffff00]Next");
            ToTraining("AttributeGame", 79008);
            Sent(server, "41-1", "{}");
            GuideTalks(263);
            GuideEnds();
        });
    }
}
