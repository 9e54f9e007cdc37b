using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The guides that start as a feature of the City's sub-navigation opens (an XmlOpenConditions row
// whose guide_step is the group's first step, at the player's level), followed as a user does:
// each node that a step points at is clicked, up to the group's last step.
[Collection("PlayerLoop")]
public class CityGuideTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string Module = "City/anchorModule/";

    [Fact]
    public void TheDragonsSmeltGuidePointsAtItsShop()
    {
        Server server = TestGame.Start("", Opens("Dragon", 54000, 3, 146, 147));
        try
        {
            Begin(54001, "AnchorBottom/SubNavigations/Dragon");
            Talk(146);
            Follow(54004, Module + "Dragon/DragonSmelt/Border/BtnShop");
            TestGame.WaitFor(Module + "SecretStore");
            Talk(147);
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheForgeGuidePointsAtTheDragonsForge()
    {
        Server server = TestGame.Start("", Opens("ForgeEquip", 74000, 3, 260));
        try
        {
            Begin(74001, "AnchorBottom/SubNavigations/Dragon");
            Follow(74003, Module + "Dragon/Border/BtnForge");
            TestGame.WaitFor(Module + "ForgeEquip");
            Talk(260);
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheGenuineGuideDrawsOneAndSetsOneUpInTheFormation()
    {
        string genuine = "{ \"etid\": ID, \"item_id\": 501, \"hpos\": POS, \"position\": POS }";
        // The first genuine slots open at level 35.
        Server server = TestGame.Start(Player(35) + ", \"6-6\": { " + Ok + ", \"listvo\": [ " + genuine.Replace("ID", "7").Replace("POS", "0") + ", "
            + genuine.Replace("ID", "8").Replace("POS", "0") + " ], \"max\": 10 }, \"6-2\": { " + Ok + ", \"cur_star\": 1, \"listvo\": [ { \"etid\": 9, \"item_id\": 501 } ] }, "
            + "\"6-8\": { " + Ok + ", \"listvo\": [ " + genuine.Replace("ID", "7").Replace("POS", "1") + " ] }",
            Opens("Genuine", 61000, 35, 154).Concat(new[] { "XmlZhenqiChoose", "<data id=\"1\" quality=\"2\" zhenqi_cost=\"20\" />",
                "XmlZhenqi", "<data id=\"501\" name=\"Spark\" quality=\"2\" upgrade_able=\"1\" />" }).ToArray());
        try
        {
            Begin(61001, "AnchorBottom/SubNavigations/Genuine");
            Follow(61003, Module + "Genuine/GenuineGet/GenuineCtrl/BtnGenuine");
            TestGame.Sent(server, "6-2", "{\"num\":1}");
            Follow(61005, "City/AnchorBottom/Navigations/Formation");
            Follow(61007, Module + "Formation/Lineup/HeroPanel/HeroAttribute/Attribute/Genuine");
            Follow(61009, Module + "Formation/Lineup/HeroPanel/HeroGenuine/FormationGenuineItemRenderer(Clone)[0]");
            Follow(61011, Module + "Formation/Backup/ScrollPanel/ListContent/FormationBackupGenuineItemRenderer(Clone)[0]/Setup");
            TestGame.Sent(server, "6-8", "{\"hpos\":1,\"etid\":7,\"position\":1}");
            Talk(154);
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheEquipGuidePointsAtTheFirstRowsRefine()
    {
        Server server = TestGame.Start("\"3-1\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2 }, { \"etid\": 2, \"item_id\": 302, \"level\": 5 } ], \"max\": 100 }",
            Opens("Equip", 62000, 3, 156).Concat(new[] { "XmlItemArm", "<data id=\"301\" name=\"Sword\" quality=\"2\" /><data id=\"302\" name=\"Armour\" quality=\"3\" />" }).ToArray());
        try
        {
            Begin(62001, "AnchorBottom/SubNavigations/Equip");
            Follow(62003, Module + "Equip/ScrollView/EquipListContent/EquipItemRenderer(Clone)[0]/ButtonRefine");
            // The row's own refine answers, below its level.
            TestGame.Alerted("需26級開放");
            Talk(156);
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheLinkageGuideOpensTheFirstSkillsStrengthenAndClosesIt()
    {
        Server server = TestGame.Start("\"37-1\": { " + Ok + ", \"list\": [ { \"id\": 901, \"lv\": 1, \"st\": 1, \"pos\": 1 }, { \"id\": 902, \"lv\": 1, \"st\": 1, \"pos\": 2 } ] }",
            Opens("Linkage", 73000, 3, 241, 242, 243).Concat(new[] { "XmlLinkage", Linkage(901) + Linkage(902) }).ToArray());
        try
        {
            Begin(73001, "AnchorBottom/SubNavigations/Linkage");
            Talk(241);
            Follow(73004, Module + "Linkage/Top/Style1/TabStrengthen");
            Follow(73006, Module + "Linkage/ScrollView/Layout/LinkageStrengthenRender(Clone)[0]/Button");
            Talk(242);
            Follow(73008, Module + "Linkage/LinkageStrengthenPopup(Clone)/Close");
            // The popup's own close has closed it; the second row's tips go on at a tap.
            Assert.Null(TestGame.Find(Module + "Linkage/LinkageStrengthenPopup(Clone)"));
            Follow(73009, "Guide");
            Talk(243);
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ThePartnerGuideOpensTheFormationsPartnersAndTheirAttributes()
    {
        Server server = TestGame.Start("\"2-4\": { " + Ok + ", \"parnerpos\": [ { \"value\": 1 }, { \"value\": 0 } ] }",
            Opens("Partner", 78000, 3, 262).Concat(new[] { "XmlLittleFriend", "<data id=\"1\" type=\"3\" /><data id=\"2\" type=\"40\" />" }).ToArray());
        try
        {
            Begin(78001, "AnchorBottom/Navigations/Formation");
            Follow(78003, Module + "Formation/Lineup/HeadPanel/Partner");
            TestGame.Sent(server, "2-4", "{}");
            Follow(78005, Module + "Formation/Lineup/FormationPartner/Buttons/ToAttribute");
            // The attributes show in place of the partners' control.
            Assert.Null(TestGame.Find(Module + "Formation/Lineup/FormationPartner/PartnerControl"));
            Talk(262);
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    private static string Linkage(int id)
    {
        return "<data id=\"" + id + "\" name=\"L" + id + "\" icon=\"l" + id + "\" quality=\"3\" level_limit=\"5\" info=\"up\" addition_pre=\"1,1,10\""
            + " levelup_cost=\"2,9:5:100\" levelup_coins=\"1,100|2,200\" />";
    }

    // The feature's row at the player's level with its guide's first step (and EquipForce's, which
    // the City reads), and the talkers of these XmlTeach ids.
    private static string[] Opens(string feature, int step, int level, params int[] talkers)
    {
        return new string[]
        {
            "XmlOpenConditions", "<data id=\"" + feature + "\" name=\"" + feature + "\" open_point=\"" + level + "\" point_out=\"\" point_out_desc=\"\" guide_step=\"" + step + "\" />"
                + "<data id=\"EquipForce\" name=\"EquipForce\" open_point=\"10\" point_out=\"\" point_out_desc=\"\" guide_step=\"0\" />",
            "XmlTeach", string.Concat(talkers.Select(id => "<data id=\"" + id + "\" maleorfe=\"0\" dialogue_m=\"L,1,1\" dialogue=\"Talk" + id + "\" />"))
        };
    }

    // The sample world's player at this level.
    private static string Player(int level)
    {
        return "\"1-2\": { " + Ok + ", \"playerVO\": { \"id\": 10001, \"accountId\": \"tester\", \"nickname\": \"Tester\", \"level\": " + level + ", \"hero_id\": 1, \"exp\": 20, \"max_exp\": 100, \"sex\": 1, "
            + "\"is_newer\": 1, \"step_point\": 0, \"family_id\": 0, \"family_name\": \"\", \"gold\": 100, \"silver\": 1000, \"vip_lv\": 0, \"vip_point\": 0, \"orders\": 60, \"orders_max\": 60, "
            + "\"endurace\": 20, \"endu_max\": 20, \"diamond\": { \"ctime\": 0 }, \"pay_money\": [], \"ext_icon\": [0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0] } }";
    }

    // The City, the guide that the level-up popup's close starts there, its popup's Goto, and the
    // City's button that its first step points at.
    private static void Begin(int step, string button)
    {
        TestGame.EnterCity();
        TestGame.RunUntil(() => ModuleManager.City != null);
        Assert.True(ModelManager.GetModel<CityModel>().CheckGuide());
        TestGame.Click(TestGame.WaitFor("Guide/Popup/Goto"));
        Follow(step, "City/" + button);
    }

    // Clicks the node once the guide has run that step, which points at it.
    private static void Follow(int step, string path)
    {
        GuideModel guide = ModelManager.GetModel<GuideModel>();
        TestGame.RunUntil(() => guide.Step == step + 1);
        Assert.Equal(step + 1, guide.Step);
        TestGame.Click(TestGame.WaitFor(path));
    }

    // The talker of that XmlTeach row, and a tap on the guide.
    private static void Talk(int id)
    {
        UILabel text = TestGame.WaitFor("Guide/Talker/Description").GetComponent<UILabel>();
        TestGame.RunUntil(() => text.text.Contains("Talk" + id));
        Assert.Contains("Talk" + id, text.text);
        TestGame.Click(TestGame.WaitFor("Guide"));
    }

    // The group's last step has closed the guide.
    private static void Ends()
    {
        TestGame.RunUntil(() => TestGame.Find("Guide") == null);
        Assert.Null(TestGame.Find("Guide"));
    }
}
