using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The guides that start as a feature of the City's sub-navigation opens (an XmlOpenConditions row
// whose guide_step is the group's first step, at the player's level), followed by clicking the
// node that each step points at, up to the group's last step.
[Collection("PlayerLoop")]
public class CityGuideTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string Module = "City/anchorModule/";

    [Fact]
    public void DragonsSmeltGuideLeadsToItsShop()
    {
        Server server = TestGame.Start("", Opens("Dragon", 54000, 146, 147));
        try
        {
            Begin("AnchorBottom/SubNavigations/Dragon");
            Talk();
            Tap(Module + "Dragon/DragonSmelt/Border/BtnShop");
            TestGame.WaitFor(Module + "SecretStore");
            Talk();
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }


    [Fact]
    public void ForgeGuide()
    {
        Server server = TestGame.Start("", Opens("ForgeEquip", 74000, 260));
        try
        {
            Begin("AnchorBottom/SubNavigations/Dragon");
            Tap(Module + "Dragon/Border/BtnForge");
            TestGame.WaitFor(Module + "ForgeEquip");
            Talk();
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ArmyGuide()
    {
        Server server = TestGame.Start("", Opens("ArmyGroup", 64000, 155));
        try
        {
            Begin("AnchorBottom/SubNavigations/ArmyGroup");
            Talk();
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void HeroGuide()
    {
        Server server = TestGame.Start("", Opens("HeroBuff", 67000, 163));
        try
        {
            Begin("AnchorBottom/SubNavigations/Hero");
            Tap(Module + "Hero/Menu/TabBuff");
            Talk();
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void LinkageGuide()
    {
        Server server = TestGame.Start("\"37-1\": { " + Ok + ", \"list\": [ { \"id\": 901, \"lv\": 1, \"st\": 1, \"pos\": 1 }, { \"id\": 902, \"lv\": 1, \"st\": 1, \"pos\": 2 } ] }",
            Opens("Linkage", 73000, 241, 242, 243).Concat(new[] { "XmlLinkage", Linkage(901) + Linkage(902) }).ToArray());
        try
        {
            Begin("AnchorBottom/SubNavigations/Linkage");
            Talk();
            Tap(Module + "Linkage/Top/Style1/TabStrengthen");
            TestGame.RunUntil(() => false, 0.5f);
            Tap(Module + "Linkage/ScrollView/Layout/LinkageStrengthenRender(Clone)[0]/Button");
            Talk();
            Tap(Module + "Linkage/LinkageStrengthenPopup(Clone)/Close");
            Tap("Guide");
            Talk();
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    private static string Linkage(int id)
    {
        return "<data id=\"" + id + "\" name=\"L" + id + "\" icon=\"l" + id + "\" quality=\"3\" level_limit=\"5\" info=\"up\" addition_pre=\"1,1,10\" levelup_cost=\"2,9:5:100\" levelup_coins=\"1,100|2,200\" />";
    }


    [Fact]
    public void EquipGuide()
    {
        Server server = TestGame.Start("\"3-1\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2 }, { \"etid\": 2, \"item_id\": 302, \"level\": 5 } ], \"max\": 100 }",
            Opens("EquipForce", 62000, 156).Concat(new[] { "XmlItemArm", "<data id=\"301\" name=\"Sword\" quality=\"2\" /><data id=\"302\" name=\"Armour\" quality=\"3\" />" }).ToArray());
        try
        {
            Begin("AnchorBottom/SubNavigations/Equip");
            Tap(Module + "Equip/ScrollView/EquipListContent/EquipItemRenderer(Clone)[0]/ButtonRefine");
            Talk();
            Ends();
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void GenuineGuide()
    {
        Server server = TestGame.Start("\"6-1\": { " + Ok + ", \"cur_star\": 1, \"gold\": 150, \"status\": 1, \"listvo\": [ { \"etid\": 7, \"item_id\": 501 } ] }, "
			+ "\"6-2\": { " + Ok + ", \"cur_star\": 1, \"listvo\": [ { \"etid\": 8, \"item_id\": 502 } ] }",
            Opens("Genuine", 61000, 154).Concat(new[] { "XmlZhenqiChoose", "<data id=\"1\" quality=\"2\" zhenqi_cost=\"20\" />",
			"XmlZhenqi", "<data id=\"501\" name=\"A\" head_icon=\"zq_1\" quality=\"2\" /><data id=\"502\" name=\"B\" head_icon=\"zq_2\" quality=\"3\" />" }).ToArray());
        try
        {
            Begin("AnchorBottom/SubNavigations/Genuine");
            Tap(Module + "Genuine/GenuineGet/GenuineCtrl/BtnGenuine");
            TestGame.Sent(server, "6-2", "{\"num\":1}");
            TestGame.RunUntil(() => false, 3f);
            Console.WriteLine("STEP " + ModelManager.GetModel<GuideModel>().Step);
            Tap("City/AnchorBottom/Navigations/Formation");
            TestGame.RunUntil(() => false, 3f);
            Console.WriteLine("STEP " + ModelManager.GetModel<GuideModel>().Step);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // The feature's row at the sample player's level (3) with its guide's first step, and the
    // talkers of these XmlTeach ids.
    private static string[] Opens(string feature, int step, params int[] talkers)
    {
        return new string[]
        {
            "XmlOpenConditions", "<data id=\"" + feature + "\" name=\"" + feature + "\" open_point=\"3\" point_out=\"\" point_out_desc=\"\" guide_step=\"" + step + "\" />",
            "XmlTeach", string.Concat(talkers.Select(id => "<data id=\"" + id + "\" maleorfe=\"0\" dialogue_m=\"L,1,1\" dialogue=\"" + id + "\" />"))
        };
    }

    // The City, the guide that the level-up's close starts, its popup's Goto and the City's button
    // that it points at.
    private static void Begin(string button)
    {
        TestGame.EnterCity();
        TestGame.RunUntil(() => false, 0.5f);
        Assert.True(ModelManager.GetModel<CityModel>().CheckGuide());
        Tap("Guide/Popup/Goto");
        Tap("City/" + button);
    }

    // A tap on the guide's talker.
    private static void Talk()
    {
        TestGame.WaitFor("Guide/Talker");
        Tap("Guide");
    }

    // The group's last step has closed the guide.
    private static void Ends()
    {
        TestGame.RunUntil(() => TestGame.Find("Guide") == null);
        Assert.Null(TestGame.Find("Guide"));
    }

    private static void Tap(string path)
    {
        TestGame.Click(TestGame.WaitFor(path));
        TestGame.RunUntil(() => false, 0.3f);
    }
}
