/*
 * Drives five City guides end to end against a stubbed server. Each test starts TestGame with
 * reply stubs and table rows built by Opens, enters the guide through Begin, then clicks each
 * step's node with FollowGuide. Along the way it checks the requests sent, the guide's talks and
 * its end. Opens sets the feature's open row at the given level and step, together with the
 * XmlTeach talkers, so any talk a test checks must be among the ids it passes. Each test stops its
 * server in finally, so a failing step still stops it before the next test in the collection runs.
 */
using System.Linq;
using GameServer;
using Xunit;

// The guides that start as a feature of the City's sub-navigation opens (an XmlOpenConditions row
// whose guide_step is the group's first step, at the player's level), followed as a user does:
// each node that a step points at is clicked, up to the group's last step.
[Collection("PlayerLoop")]
public class CityGuideTests
{
    /// <summary>
    /// The actionResult fragment that every stubbed reply in this class begins with, joined in by
    /// concatenation.
    /// </summary>
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    /// <summary>
    /// Prefix for nodes under the City's anchorModule; Begin's buttons take only "City/" because
    /// they sit on the City's anchors.
    /// </summary>
    private const string Module = "City/anchorModule/";

    [Fact]
    public void TheDragonsSmeltGuidePointsAtItsShop()
    {
        // The Dragon row opens at level 3 with step 54000, while Begin follows 54001 and the later
        // steps stay in that range; 146 and 147 are the two talks checked below.
        Server server = TestGame.Start("", Opens("Dragon", 54000, 3, 146, 147));
        try
        {
            Begin(54001, "AnchorBottom/SubNavigations/Dragon");
            TestGame.GuideTalks(146);
            TestGame.FollowGuide(54004, Module + "Dragon/DragonSmelt/Border/BtnShop");
            // The shop button opens SecretStore, and the guide's last talk is checked only after
            // that module shows.
            TestGame.WaitFor(Module + "SecretStore");
            TestGame.GuideTalks(147);
            TestGame.GuideEnds();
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
            TestGame.FollowGuide(74003, Module + "Dragon/Border/BtnForge");
            TestGame.WaitFor(Module + "ForgeEquip");
            TestGame.GuideTalks(260);
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheGenuineGuideDrawsOneAndSetsOneUpInTheFormation()
    {
        // A genuine row template whose ID and POS are replaced per item: with ID 7 and POS 0 it
        // reads etid 7 at hpos 0 and position 0. The 6-6 list holds etids 7 and 8, 6-2 answers the
        // draw with etid 9, and 6-8 returns etid 7 at position 1.
        string genuine = "{ \"etid\": ID, \"item_id\": 501, \"hpos\": POS, \"position\": POS }";
        // The first genuine slots open at level 35.
        Server server = TestGame.Start(TestGame.LoginReply(0, 35) + ", \"6-6\": { " + Ok + ", \"listvo\": [ " + genuine.Replace("ID", "7").Replace("POS", "0") + ", "
            + genuine.Replace("ID", "8").Replace("POS", "0") + " ], \"max\": 10 }, \"6-2\": { " + Ok + ", \"cur_star\": 1, \"listvo\": [ { \"etid\": 9, \"item_id\": 501 } ] }, "
            + "\"6-8\": { " + Ok + ", \"listvo\": [ " + genuine.Replace("ID", "7").Replace("POS", "1") + " ] }",
            Opens("Genuine", 61000, 35, 154).Concat(new[] { "XmlZhenqiChoose", "<data id=\"1\" quality=\"2\" zhenqi_cost=\"20\" />",
                "XmlZhenqi", "<data id=\"501\" name=\"Spark\" quality=\"2\" upgrade_able=\"1\" />" }).ToArray());
        try
        {
            Begin(61001, "AnchorBottom/SubNavigations/Genuine");
            TestGame.FollowGuide(61003, Module + "Genuine/GenuineGet/GenuineCtrl/BtnGenuine");
            // Clicking the draw button must send 6-2 for one genuine before the guide moves on.
            TestGame.Sent(server, "6-2", "{\"num\":1}");
            TestGame.FollowGuide(61005, "City/AnchorBottom/Navigations/Formation");
            TestGame.FollowGuide(61007, Module + "Formation/Lineup/HeroPanel/HeroAttribute/Attribute/Genuine");
            // A [0] suffix picks the first active row of that name, the lookup CityTests checks
            // with its Row paths.
            TestGame.FollowGuide(61009, Module + "Formation/Lineup/HeroPanel/HeroGenuine/FormationGenuineItemRenderer(Clone)[0]");
            TestGame.FollowGuide(61011, Module + "Formation/Backup/ScrollPanel/ListContent/FormationBackupGenuineItemRenderer(Clone)[0]/Setup");
            // Setup on the first backup row must send 6-8 putting etid 7 at hpos 1 and position 1,
            // matching the stubbed reply.
            TestGame.Sent(server, "6-8", "{\"hpos\":1,\"etid\":7,\"position\":1}");
            TestGame.GuideTalks(154);
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheEquipGuidePointsAtTheFirstRowsRefine()
    {
        // The first 3-1 row is etid 1, item 301 at level 2, whose refine the guide points at;
        // XmlItemArm names both items.
        Server server = TestGame.Start("\"3-1\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2 }, { \"etid\": 2, \"item_id\": 302, \"level\": 5 } ], \"max\": 100 }",
            Opens("Equip", 62000, 3, 156).Concat(new[] { "XmlItemArm", "<data id=\"301\" name=\"Sword\" quality=\"2\" /><data id=\"302\" name=\"Armour\" quality=\"3\" />" }).ToArray());
        try
        {
            Begin(62001, "AnchorBottom/SubNavigations/Equip");
            TestGame.FollowGuide(62003, Module + "Equip/ScrollView/EquipListContent/EquipItemRenderer(Clone)[0]/ButtonRefine");
            // The row's own refine answers, below its level.
            TestGame.Alerted("需26級開放");
            TestGame.GuideTalks(156);
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void TheLinkageGuideOpensTheFirstSkillsStrengthenAndClosesIt()
    {
        // 37-1 lists skills 901 and 902 at positions 1 and 2, so the strengthen list gets two rows
        // and [0] is skill 901.
        Server server = TestGame.Start("\"37-1\": { " + Ok + ", \"list\": [ { \"id\": 901, \"lv\": 1, \"st\": 1, \"pos\": 1 }, { \"id\": 902, \"lv\": 1, \"st\": 1, \"pos\": 2 } ] }",
            Opens("Linkage", 73000, 3, 241, 242, 243).Concat(new[] { "XmlLinkage", Linkage(901) + Linkage(902) }).ToArray());
        try
        {
            Begin(73001, "AnchorBottom/SubNavigations/Linkage");
            TestGame.GuideTalks(241);
            TestGame.FollowGuide(73004, Module + "Linkage/Top/Style1/TabStrengthen");
            TestGame.FollowGuide(73006, Module + "Linkage/ScrollView/Layout/LinkageStrengthenRender(Clone)[0]/Button");
            TestGame.GuideTalks(242);
            TestGame.FollowGuide(73008, Module + "Linkage/LinkageStrengthenPopup(Clone)/Close");
            // The popup's own close has closed it; the second row's tips go on at a tap.
            Assert.Null(TestGame.Find(Module + "Linkage/LinkageStrengthenPopup(Clone)"));
            // Step 73009 points at the Guide node itself, so the test clicks the guide's own root.
            TestGame.FollowGuide(73009, "Guide");
            TestGame.GuideTalks(243);
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ThePartnerGuideOpensTheFormationsPartnersAndTheirAttributes()
    {
        // 2-4 answers with two partner positions, values 1 and 0, and XmlLittleFriend supplies ids
        // 1 and 2.
        Server server = TestGame.Start("\"2-4\": { " + Ok + ", \"parnerpos\": [ { \"value\": 1 }, { \"value\": 0 } ] }",
            Opens("Partner", 78000, 3, 262).Concat(new[] { "XmlLittleFriend", "<data id=\"1\" type=\"3\" /><data id=\"2\" type=\"40\" />" }).ToArray());
        try
        {
            // This guide's first step points at the main Formation navigation, not a
            // sub-navigation.
            Begin(78001, "AnchorBottom/Navigations/Formation");
            TestGame.FollowGuide(78003, Module + "Formation/Lineup/HeadPanel/Partner");
            TestGame.Sent(server, "2-4", "{}");
            TestGame.FollowGuide(78005, Module + "Formation/Lineup/FormationPartner/Buttons/ToAttribute");
            // The attributes show in place of the partners' control.
            Assert.Null(TestGame.Find(Module + "Formation/Lineup/FormationPartner/PartnerControl"));
            TestGame.GuideTalks(262);
            TestGame.GuideEnds();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Builds one XmlLinkage row from an id: Linkage(901) gives name L901 and icon l901, with the
    /// same limits and costs for every id.
    /// </summary>
    private static string Linkage(int id)
    {
        return "<data id=\"" + id + "\" name=\"L" + id + "\" icon=\"l" + id + "\" quality=\"3\" level_limit=\"5\" info=\"up\" addition_pre=\"1,1,10\""
            + " levelup_cost=\"2,9:5:100\" levelup_coins=\"1,100|2,200\" />";
    }

    // The feature's row at the player's level with its guide's first step (and EquipForce's, which
    // the City reads), and the talkers of these XmlTeach ids.
    private static string[] Opens(string feature, int step, int level, params int[] talkers)
    {
        // Alternating table names and row text, the shape Start takes after its reply string; the
        // EquipForce row is always level 10, step 0.
        return new string[]
        {
            "XmlOpenConditions", TestGame.OpensAt(feature, level, step) + TestGame.OpensAt("EquipForce", 10, 0),
            "XmlTeach", TestGame.Talkers(talkers)
        };
    }

    // The City, the guide that the level-up popup's close starts there, its popup's Goto, and the
    // City's button that its first step points at.
    private static void Begin(int step, string button)
    {
        TestGame.StartGuide();
        // The guide's popup is waited for and its Goto clicked before the first step is followed.
        TestGame.Click(TestGame.WaitFor("Guide/Popup/Goto"));
        TestGame.FollowGuide(step, "City/" + button);
    }
}
