using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The games of the Activity, Training and MoreActivity lists and the family's
// GrabPearl, each opened as a user opens it, against a world of the test's own: the main action's
// request and what the screen shows of the reply, then the client checks and failure replies that
// the games rest on.
[Collection("PlayerLoop")]
public class GamesTests
{
    /// <summary>
    /// Success actionResult spliced into reply bodies; replies that must fail, or that carry extra
    /// actionResult fields such as gold, write their own.
    /// </summary>
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    /// <summary>
    /// Prefix of every game's root under the City's module anchor.
    /// </summary>
    private const string City = "City/anchorModule/";

    // The server with the sample world and these replies and tables, in the City; then the test.
    private static void Play(string replies, string[] tables, Action<Server> test)
    {
        Server server = TestGame.Start(replies, tables);
        try
        {
            TestGame.EnterCity();
            GameObject city = TestGame.WaitFor("City");
            // Waits until ModuleManager.City is the City root found above, so the test body starts
            // only once the manager holds it.
            TestGame.RunUntil(() => ModuleManager.City == city);
            test(server);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // A list module of the City (Activity, Training) and in it the item whose image shows the game.
    private static void Open(string button, string game)
    {
        // The module's own name builds the list path, so Activity and Training share this helper.
        GameObject module = TestGame.OpenFromCity(button);
        Transform list = TestGame.WaitFor(City + module.name + "/ScrollView/ListContent").transform;
        // Each list item's Image sprite is named after the game it opens; FirstOrDefault gives
        // null until the list has filled from its reply, which RunUntil polls for.
        Func<UISprite> image = () => Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Image").GetComponent<UISprite>()).FirstOrDefault(s => s.spriteName == game);
        TestGame.RunUntil(() => image() != null);
        TestGame.Click(image().gameObject);
        // Done only when the game's root exists under the City's anchor.
        TestGame.WaitFor(City + game);
    }

    // MoreActivity from the City's button with EatFruit (1), Wishing (9) and LuckyPlate (24) on
    // its list; it shows the first, then the n-th of the list.
    private static void OpenMore(int n)
    {
        TestGame.OpenFromCity("AnchorTop/SubNavigations/MoreActivity");
        // n counts from 0 in MoreIds order, so 0 is EatFruit, 1 Wishing and 2 LuckyPlate.
        TestGame.Click(Item(City + "MoreActivity/Top/ScrollView/ListContent", n).gameObject);
    }

    private static readonly int[] MoreIds = { 1, 9, 24 };

    private static string MoreReplies(string replies)
    {
        // Puts the 24-12 activity list in front of the test's replies, one entry per MoreIds id
        // with seri equal to the id; for 9 it writes { "id": 9, "active": 1, "ctype": 0, "seri": 9
        // }. The caller's replies follow after a comma, so every caller passes a non-empty
        // fragment.
        return "\"24-12\": { " + Ok + ", \"active\": [ " + string.Join(", ", MoreIds.Select(id => "{ \"id\": " + id + ", \"active\": 1, \"ctype\": 0, \"seri\": " + id + " }")) + " ] }, " + replies;
    }

    /// <summary>
    /// One XmlHuodongHeroShow row per activity, with ids 101, 109 and 124 and huodongid and realid
    /// equal to the activity id.
    /// </summary>
    private static readonly string[] MoreTables =
    {
        "XmlHuodongHeroShow", string.Concat(MoreIds.Select(id => "<data id=\"" + (id + 100) + "\" name=\"A\" huodongid=\"" + id + "\" show=\"\" gift=\"\" realid=\"" + id + "\" />"))
    };

    // The sample world's open conditions with these rows added.
    private static string[] Conditions(string rows)
    {
        // Keeps the sample file's text between <root> and </root> and appends rows, so added
        // conditions join the sample's instead of replacing them; 6 is the length of "<root>", so
        // start lands just after the tag.
        string sample = File.ReadAllText(Path.Combine(Folder(), "stubs", "GameServer", "xml", "XmlOpenConditions.xml"));
        int start = sample.IndexOf("<root>") + 6;
        return new string[] { "XmlOpenConditions", sample.Substring(start, sample.IndexOf("</root>") - start) + rows };
    }

    private static string Folder()
    {
        // The first ancestor of the test output folder that holds stubs/GameServer/world.json,
        // found by the same upward walk as the login reply in EngineTableTests.
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }




    // The n-th item (from 0) under path.
    private static Transform Item(string path, int n)
    {
        GameObject list = TestGame.WaitFor(path);
        // Waits until the list has more than n children, since lists may fill only after their
        // reply arrives.
        TestGame.RunUntil(() => list.transform.childCount > n);
        return list.transform.GetChild(n);
    }

    private static void Click(string path)
    {
        TestGame.Click(TestGame.WaitFor(path));
    }

    #region Activity: SnatchTreasure, Copper, MatchMagical

    private const string Snatch = City + "SnatchTreasure/Treasure/";

    // Two horses: A lacks its fragment 6002, B has all of its.
    private const string SnatchWorld = "\"16-1\": { " + Ok + ", \"times\": 0, \"num\": 2, \"fragment\": [ "
        + "{ \"treaid\": 5001, \"tpye\": 1, \"frag\": [ { \"item_id\": 6001, \"num\": 1 }, { \"item_id\": 6002, \"num\": 0 }, { \"item_id\": 6003, \"num\": 1 } ] }, "
        + "{ \"treaid\": 5002, \"tpye\": 1, \"frag\": [ { \"item_id\": 6004, \"num\": 1 }, { \"item_id\": 6005, \"num\": 1 }, { \"item_id\": 6006, \"num\": 1 } ] } ] }";

    /// <summary>
    /// The sample conditions plus a SnatchTreasure row with open_point 1, then the two horses and
    /// six fragments named F6001 to F6006 for the ids the 16-1 reply lists.
    /// </summary>
    private static readonly string[] SnatchTables = Conditions("<data id=\"SnatchTreasure\" name=\"S\" open_point=\"1\" point_out=\"\" point_out_desc=\"\" guide_step=\"0\" />").Concat(new string[]
    {
        "XmlItemTreasure", "<data id=\"5001\" name=\"Horse A\" quality=\"2\" body_img=\"a\" head_icon=\"a\" minor_type=\"5\" /><data id=\"5002\" name=\"Horse B\" quality=\"3\" body_img=\"b\" head_icon=\"b\" minor_type=\"5\" />",
        "XmlItemTreasureFragment", string.Concat(Enumerable.Range(6001, 6).Select(id => "<data id=\"" + id + "\" name=\"F" + id + "\" />"))
    }).ToArray();

    [Fact]
    public void SnatchTreasureBuysProtectionWithAMedal()
    {
        // 16-1 gives num 2 and 16-4 num 1 with times 3600, so the medal label goes from 2 to 1 and
        // the no-war timer shows 3600 s as 01:00:00.
        Play(SnatchWorld + ", \"16-4\": { " + Ok + ", \"num\": 1, \"times\": 3600 }", SnatchTables, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "SnatchTreasure");
            Shows(Snatch + "TreasureBody/Grid/Body1/treasureName", "[00ff00]Horse A[-]");
            // The horse tab starts selected, and the part-info and overlay nodes are absent on
            // opening.
            Assert.True(TestGame.Find(Snatch + "Top/TabHorse").GetComponent<UIToggle>().value);
            Assert.Null(TestGame.Find(Snatch + "PartInfo"));
            Assert.Null(TestGame.Find(City + "SnatchTreasure/Overlay"));
            Click(Snatch + "Top/NoWar");
            Shows(Snatch + "NoWarChoose/HaveMedalNumber", "[00FF00]當前擁有:2[-]個");
            Click(Snatch + "NoWarChoose/UseNoWarMedal");
            Sent(server, "16-4", "{\"way\":1}");
            Shows(Snatch + "NoWarChoose/HaveMedalNumber", "[00FF00]當前擁有:1[-]個");
            Shows(Snatch + "NoWarTime", "01:00:00");
        });
    }

    [Fact]
    public void SnatchTreasuresOneKeySnatchOpensAtLevel35()
    {
        Play(SnatchWorld, SnatchTables, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "SnatchTreasure");
            // Horse A, which lacks a fragment, offers the one-key snatch.
            Click(Snatch + "TreasuretList/ScrollView/SnatchTreasureHeadItemRenderer(Clone)[1]");
            Click(Snatch + "Bottom/OneKeySnatch");
            // The sample world's channel has vip on, so the VIP condition is named too.
            Alerted("玩家等級達到35或vip等級達到4時開啟");
        });
    }

    /// <summary>
    /// The player's selfinfo and Rival's pageinfo entry both lie on page 1 of region 1, at page_pos
    /// 2 and 1.
    /// </summary>
    private const string CopperWorld = "\"30-1\": { " + Ok + ", \"selfinfo\": [ { \"region_id\": 1, \"page_id\": 1, \"page_pos\": 2, \"end_time\": 600, \"type\": 2 } ], "
        + "\"pageinfo\": [ { \"region_id\": 1, \"page_id\": 1, \"page_pos\": 1, \"end_time\": 900, \"nickname\": \"Rival\", \"family_name\": \"Clan\", \"level\": 12, \"cuser_id\": 9, \"type\": 1 } ] }";

    /// <summary>
    /// XmlPeento's info gives the title the field's info popup shows, Field 2 for id 2.
    /// </summary>
    private static readonly string[] CopperTables =
    {
        "XmlPeentoPage", "<data id=\"1\" page_position=\"1_1,2,3|2_1,2,3\" gold_consume=\"1,99904,2\" special_consume=\"1,99902,20\" /><data id=\"2\" page_position=\"1_2,3,4\" gold_consume=\"1,99904,2\" special_consume=\"1,99902,20\" /><data id=\"3\" page_position=\"1_4,5,6\" gold_consume=\"1,99904,4|1,99902,10\" special_consume=\"1,99902,20\" />",
        "XmlPeento", "<data id=\"1\" base_output=\"10\" base_time=\"4\" info=\"Field 1\" /><data id=\"2\" base_output=\"20\" base_time=\"4\" info=\"Field 2\" /><data id=\"3\" base_output=\"30\" base_time=\"4\" info=\"Field 3\" />"
    };

    // A battle reply of one hero a side that the player (10001) wins at once.
    private const string Battle = "\"battleInfo\": { \"akObj\": { \"serverid\": \"1\", \"userid\": \"10001\", \"nickName\": \"Tester\", \"power\": 100, \"skill_str\": \"\" }, "
        + "\"dfObj\": { \"serverid\": \"1\", \"userid\": \"20002\", \"nickName\": \"Rival\", \"power\": 90, \"skill_str\": \"\" }, "
        + "\"akArmy\": [ { \"hero_id\": 1, \"hp\": 100, \"maxHp\": 100, \"pos\": 1, \"userid\": \"10001\" } ], "
        + "\"dfArmy\": [ { \"hero_id\": 1, \"hp\": 10, \"maxHp\": 10, \"pos\": 1, \"userid\": \"npc-1\" } ], "
        + "\"result\": [], \"btResult\": \"ATTACKER\", \"rounds\": 0, \"battle_first\": 1, \"battle_key\": \"k\" }";

    [Fact]
    public void CopperTakesAFreeFieldByBattle()
    {
        // 30-2 answers the take with empty spoils and rewards and the one-sided Battle, so a
        // Battle root must appear.
        Play(CopperWorld + ", \"30-2\": { " + Ok + ", \"spoils\": [], \"rewardInfo\": [], " + Battle + " }", CopperTables, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "Copper");
            string page = City + "Copper/List/CopperPanel(Clone)[0]/Panel/";
            Shows(page + "CopperItemRenderer(Clone)[0]/Label/LabelName", "Rival");
            // Renderer [1] is the slot whose popup is titled Field 2 and whose take sends page_pos
            // 2.
            Click(page + "CopperItemRenderer(Clone)[1]");
            Shows(City + "Copper/CopperInfo/Popup/Tittle/Label", "Field 2");
            Click(City + "Copper/CopperInfo/Popup/GridBtn/CopperBtnItemRenderer(Clone)/BtnNormal");
            Sent(server, "30-2", "{\"region_id\":1,\"page_id\":1,\"page_pos\":2}");
            TestGame.WaitFor("Battle");
        });
    }

    [Fact]
    public void CopperSaysAnEmptySlotOfThePlayerHoldsNoField()
    {
        Play(CopperWorld, CopperTables, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "Copper");
            // The page's reply has come.
            Shows(City + "Copper/List/CopperPanel(Clone)[0]/Panel/CopperItemRenderer(Clone)[0]/Label/LabelName", "Rival");
            Click(City + "Copper/Border/Top/CopperUserInfoItemRenderer(Clone)[1]");
            Alerted("主人還沒有佔領藥田");
        });
    }

    private const string Match = City + "MatchMagical/MatchMagicalPanel/";

    private static string MatchWorld(int worshipped)
    {
        // 21-4 gives an empty bracket, 21-1 the sign-up state with worshipped as the first worship
        // value, and 21-2 a bare success for the sign-up; MatchWorld(1) makes the worship label
        // show 0 left.
        return "\"21-4\": { " + Ok + ", \"listvo\": [], \"lefttime\": 0 }, "
            + "\"21-1\": { " + Ok + ", \"sign_status\": 1, \"wchamp\": [], \"worship\": [ " + worshipped + ", 1 ], \"lefttime\": 3600, "
            + "\"last_champ\": { \"nickname\": \"Champ\", \"cuid\": 5, \"hero_id\": 1, \"family_name\": \"\", \"pattern\": \"\" } }, "
            + "\"21-2\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    }

    [Fact]
    public void MatchMagicalSignsThePlayerUp()
    {
        Play(MatchWorld(0), new string[0], server =>
        {
            Open("AnchorBottom/Navigations/Activity", "MatchMagical");
            Shows(Match + "Card/NameTab/Label", "[00ff9e]Champ[-]");
            // The sign tab is selected on opening and no explain node exists.
            Assert.True(TestGame.Find(City + "MatchMagical/border/Tab/TabSign").GetComponent<UIToggle>().value);
            Assert.Null(TestGame.Find(Match + "explain"));
            Click(Match + "bottom/BtnSign");
            Sent(server, "21-2", "{}");
            Alerted("報名成功");
        });
    }

    [Fact]
    public void MatchMagicalLetsASignedUpPlayerReplaceTheLineup()
    {
        // sign_status 2 instead of 1 turns the same button into a lineup replacement, confirmed by
        // an Alert and sent as 21-3.
        Play(MatchWorld(0).Replace("\"sign_status\": 1", "\"sign_status\": 2") + ", \"21-3\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }", new string[0], server =>
        {
            Open("AnchorBottom/Navigations/Activity", "MatchMagical");
            Shows(Match + "Card/NameTab/Label", "[00ff9e]Champ[-]");
            Click(Match + "bottom/BtnSign");
            Shows("Alert(Clone)/uiText", "重新整理陣容後，將替換掉上一次報名時記入的陣容資料，是否繼續？");
            Click("Alert(Clone)/yesButton");
            Sent(server, "21-3", "{}");
            Alerted("更換成功");
        });
    }

    [Fact]
    public void MatchMagicalRefusesAWorshipOnceTheDaysAreUsed()
    {
        Play(MatchWorld(1), new string[0], server =>
        {
            Open("AnchorBottom/Navigations/Activity", "MatchMagical");
            Shows(Match + "bottom/LabelWorship", "今日剩餘膜拜次數：0");
            Click(Match + "bottom/BtnWorship");
            Shows("Alert(Clone)/uiText", "本日膜拜次數已用完");
        });
    }

    // The final with two fights still to come (no battle key), each with two stakes to back.
    private const string Final = "\"21-4\": { " + Ok + ", \"lefttime\": 3600, \"listvo\": [ { \"round\": 777705, "
        + "\"support\": [ { \"bid\": 9, \"ctype\": \"1\", \"id\": 99901, \"num\": 1000, \"bet_id\": 1, \"bonus\": 10, \"select\": 0 }, { \"bid\": 9, \"ctype\": \"2\", \"id\": 99901, \"num\": 5000, \"bet_id\": 2, \"bonus\": 60, \"select\": 0 } ], "
        + "\"battle_info\": [ { \"ak\": 5, \"ak_name\": \"Champ\", \"ak_hero_id\": 1, \"ak_fn\": \"\", \"df\": 6, \"df_name\": \"Rival\", \"df_hero_id\": 1, \"df_fn\": \"\", \"id\": 31, \"win\": -1, \"battle_key\": \"\", \"sup\": 1 }, "
        + "{ \"ak\": 7, \"ak_name\": \"Mei\", \"ak_hero_id\": 1, \"ak_fn\": \"\", \"df\": 8, \"df_name\": \"Lu\", \"df_hero_id\": 1, \"df_fn\": \"\", \"id\": 32, \"win\": -1, \"battle_key\": \"\", \"sup\": 1 } ] } ] }, "
        + "\"21-5\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";

    [Fact]
    public void MatchMagicalCheersThePreselectedPlayer()
    {
        // XmlDuelRule names rounds 777704 and 777705; the reply's round is 777705.
        Play(Final, new string[] { "XmlDuelRule", "<data id=\"777704\" duel_round=\"Semi\" /><data id=\"777705\" duel_round=\"Final\" />" }, server =>
        {
            Open("AnchorBottom/Navigations/Activity", "MatchMagical");
            // The fights to come open on the bracket; a cheer opens with the fight's left player
            // and its first stake chosen.
            Click(City + "MatchMagical/MagicBattleRevise/Grid/Grid2/MatchMagicalBattleCardItemRenderer(Clone)[1]/ImgClick");
            Shows(City + "MatchMagical/MagicBattleRevise/CheerPopup/HeadFrameLeft/LabelName", "Mei");
            Click(City + "MatchMagical/MagicBattleRevise/CheerPopup/BtnOK");
            // Round 777705, fight 32 (Mei against Lu), ctype 1 for the first stake and win 1 for
            // the left player.
            Sent(server, "21-5", "{\"round_id\":777705,\"id\":32,\"ctype\":1,\"win\":1}");
            // 1000 and 10 in the message are the first stake's num and bonus.
            Alerted("成功對Mei助威1000銀幣，獲勝後可獲得10金判的分紅獎勵");
        });
    }

    #endregion

    #region Training: AttributeGame

    private const string Attribute = City + "AttributeGame/";

    /// <summary>
    /// free sets num_free, the free resets left; score 5 and the empty lists are the same in both
    /// tests.
    /// </summary>
    private static string AttributeWorld(int free)
    {
        return "\"41-1\": { " + Ok + ", \"natureFlag\": 0, \"info\": { \"num_free\": " + free + ", \"num_cost\": 0, \"score\": 5, \"score_award\": [], \"route\": [], \"attribute\": [] } }";
    }

    /// <summary>
    /// Route 1 leads to routes 2 and 3 and uses level 101, whose level_num 3 the first stage's
    /// label shows; XmlVip has rows for VIP 0 and 1.
    /// </summary>
    private static readonly string[] AttributeTables =
    {
        "XmlAttributegameRoute", "<data id=\"1\" level_style_01=\"101\" level_next_levelid=\"2|3\" position=\"0,-100\" level_style=\"1\" /><data id=\"2\" level_style_01=\"201\" level_next_levelid=\"\" position=\"-100,-300\" level_style=\"2\" /><data id=\"3\" level_style_01=\"301\" level_next_levelid=\"\" position=\"100,-300\" level_style=\"3\" />",
        "XmlAttributeGameLevel", "<data id=\"101\" level_num=\"3\" />",
        "XmlVip", "<data vip_level=\"0\" xunbao_limit=\"0\" xunbao_cost=\"\" /><data vip_level=\"1\" xunbao_limit=\"1\" xunbao_cost=\"1,20\" />"
    };

    [Fact]
    public void AttributeGameShowsTheOpponentOfTheFirstStage()
    {
        Play(AttributeWorld(1) + ", \"41-2\": { " + Ok + ", \"info\": { \"nickName\": \"Mirror\", \"level\": 9, \"family_name\": \"\", \"power\": 420, \"level_num\": 3, \"rule\": 0, \"heroId\": [ 1 ] } }", AttributeTables, server =>
        {
            Open("AnchorBottom/Navigations/Training", "AttributeGame");
            string stage = Attribute + "ViewCanvas/ScrollView/Background/AtrributeGameItemRenderer(Clone)";
            Shows(stage + "[0]/Label", "[00ff00]3鑑識點");
            // The second stage's box shows the disabled sprite before any stage is played.
            Assert.Equal("treasure_disabled", TestGame.WaitFor(stage + "[1]/Box/Sprite").GetComponent<UISprite>().spriteName);
            Click(stage + "[0]");
            Sent(server, "41-2", "{\"route_id\":1}");
            // 41-2's level 9 and nickname fill the user-info name, and its power 420 the ability
            // label.
            Shows(Attribute + "AttributeGameUserinfo/Panel/Nickname", "Lv.9 [ffff00]Mirror[-]");
            Shows(Attribute + "AttributeGameUserinfo/Panel/Ability/Label", "420");
        });
    }

    [Fact]
    public void AttributeGameRefusesAResetWithNoneLeft()
    {
        Play(AttributeWorld(0), AttributeTables, server =>
        {
            Open("AnchorBottom/Navigations/Training", "AttributeGame");
            // num_free 0 shows as 0 free resets, and the reset click then raises the VIP alert.
            Shows(Attribute + "Background/Pnl/Bottom/Label", "剩餘免費重置次數：0");
            Click(Attribute + "Background/Pnl/Bottom/BtnReset");
            Alerted("達到VIP1或以上時，每日可獲得額外的重置機會");
        });
    }

    #endregion

    #region Training: DaoHeng

    private const string DaoHeng = City + "DaoHeng/";

    /// <summary>
    /// Builds one shenmo-list hero; need_exp is fixed at 100, so its exp label reads now_exp/100.
    /// </summary>
    private static string DaoHengHero(int id, int lv, int exp)
    {
        return "{ \"hero_id\": " + id + ", \"race\": 1, \"quality\": 3, \"daoheng_lv\": " + lv + ", \"is_have\": 1, \"now_exp\": " + exp + ", \"need_exp\": 100, \"baoji\": \"5%\", \"is_bj\": 0 }";
    }

    [Fact]
    public void DaoHengShowsTheCentredHerosExpFeedsItAndListsTheShenmoHeroes()
    {
        // 27-2 lists heroes 1 and 2 with hero 1 at 20 exp, 27-1 gives foods 7 and 8, and 27-3
        // returns hero 1 at 50 exp after eating.
        string replies = "\"27-2\": { " + Ok + ", \"heroShenmoList\": [ " + DaoHengHero(1, 1, 20) + ", " + DaoHengHero(2, 1, 40) + " ] }, "
            + "\"27-1\": { " + Ok + ", \"foodList\": [ { \"id\": 7, \"item_id\": 7, \"award_exp\": 30, \"num\": 2 }, { \"id\": 8, \"item_id\": 8, \"award_exp\": 50, \"num\": 1 } ] }, "
            + "\"27-3\": { " + Ok + ", \"afterEatFoodList\": " + DaoHengHero(1, 1, 50) + " }";
        string[] tables =
        {
            "XmlHero", "<data id=\"1\" name=\"少俠\" head_icon=\"head_1\" body_img=\"b1\" quality=\"3\" improvement=\"1\" /><data id=\"2\" name=\"Mei\" head_icon=\"head_2\" body_img=\"b2\" quality=\"3\" improvement=\"1\" />",
            "XmlImprovement", "<data id=\"1\" name=\"I\" spend_exp=\"0,0|1,100|2,200\" get_attribute=\"1,1_10|2,1_20\" />",
            "XmlNumericBaseCell", "<data id=\"1\" display=\"攻擊\" num_type=\"1\" />"
        };
        Play(replies, tables, server =>
        {
            Open("AnchorBottom/Navigations/Training", "DaoHeng");
            // Hero 1 is centred first: now_exp 20 over need_exp 100, and its XmlHero name in the
            // attribute caption.
            Shows(DaoHeng + "DaoHengCanvas/Bottom/LabelExp", "20/100");
            Shows(DaoHeng + "DaoHengCanvas/NatureCanvas/LabelDesc", "少俠的屬性加成");
            Assert.Null(TestGame.Find(DaoHeng + "DaoHengHeroPanel"));

            // Renderer [1] is food 8, as the request below names food_id 8.
            string food = DaoHeng + "DaoHengCanvas/Bottom/Scrollview/ItemList/DaoHengFoodItemRenderer(Clone)[1]";
            TestGame.WaitFor(food + "/LabelExp");
            Click(food);
            Sent(server, "27-3", "{\"hero_id\":1,\"food_id\":8}");
            // The alert's 30 matches the rise from 20 to 50 exp in the reply, not food 8's
            // award_exp of 50.
            Alerted("獲得30點好感度");
            Shows(DaoHeng + "DaoHengCanvas/Bottom/LabelExp", "50/100");

            Click(DaoHeng + "BtnPnl/BtnShenmo");
            GameObject heroes = TestGame.WaitFor(DaoHeng + "DaoHengHeroPanel/HeroPanel/Grid");
            // The shenmo panel lists both heroes of 27-2.
            TestGame.RunUntil(() => heroes.transform.childCount == 2);
            Assert.Equal(2, heroes.transform.childCount);
        });
    }

    #endregion

    #region MoreActivity: EatFruit, Wishing, LuckyPlate

    private const string More = City + "MoreActivity/";

    [Fact]
    public void EatFruitServesTheSushiAndShowsTheStamina()
    {
        // 24-1 status 1 has the sushi ready; 24-2 answers the meal with orders 30 and gold 0.
        Play(MoreReplies("\"24-1\": { " + Ok + ", \"status\": 1 }, \"24-2\": { \"status\": 0, \"result\": 1, \"msg\": \"\", \"orders\": 30, \"gold\": 0 }"), MoreTables, server =>
        {
            OpenMore(0);
            Shows(More + "EatFruit/MoveCanvas/Human/TalkCanvas/Label", "[5E1F00]壽司已經\n準備好了，\n快嚐嚐吧！[-]");
            Click(More + "EatFruit/MoveCanvas/EatBtn");
            Sent(server, "24-2", "{}");
            Shows(More + "EatFruit/MoveCanvas/Human/TalkCanvas/Label", "[5E1F00]記得按時\n再來哦！[-]");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
            // After the meal the eat button is removed.
            Assert.Null(TestGame.Find(More + "EatFruit/MoveCanvas/EatBtn"));
        });
    }

    [Fact]
    public void EatFruitHidesTheSushiOutOfHoursAndShowsAFailedMealsMessage()
    {
        // 24-1 is an array: the first open gets status 0, the next status 1. 24-2 fails with
        // result 0, and its msg is what the Alert shows.
        Play(MoreReplies("\"24-1\": [ { " + Ok + ", \"status\": 0 }, { " + Ok + ", \"status\": 1 } ], \"24-2\": { \"status\": 0, \"result\": 0, \"msg\": \"Come back at 17\" }"), MoreTables, server =>
        {
            OpenMore(0);
            Shows(More + "EatFruit/MoveCanvas/Human/TalkCanvas/Label", "[5E1F00]再等一會，\n壽司馬上就\n捏好了！[-]");
            Assert.Null(TestGame.Find(More + "EatFruit/MoveCanvas/EatBtn"));
            // Opened again from the list, the sushi is ready but the server refuses the meal.
            TestGame.Click(Item(More + "Top/ScrollView/ListContent", 1).gameObject);
            TestGame.WaitFor(More + "Wishing");
            TestGame.Click(Item(More + "Top/ScrollView/ListContent", 0).gameObject);
            Click(More + "EatFruit/MoveCanvas/EatBtn");
            Alerted("Come back at 17");
        });
    }

    private static string WishingWorld(int used)
    {
        // used is curNum against maxNum 2; 24-22's notice list and 24-23's msg feed the broadcast,
        // and 24-23 returns 75 gold.
        return MoreReplies("\"24-22\": { \"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\", \"gold\": 0 }, \"remainingTime\": 3600, \"time_str\": \"12/1-12/31\", \"curNum\": " + used + ", \"maxNum\": 2, \"goldConsume\": 50, \"goldRestore\": 120, \"notice\": [ \"Mei won 80\", \"Bo won 60\" ] }, "
            + "\"24-23\": { \"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"Tester won 75\", \"gold\": 75 }, \"curNum\": 1 }");
    }

    [Fact]
    public void WishingReturnsTheGoldAndBroadcastsIt()
    {
        Play(WishingWorld(0), MoreTables, server =>
        {
            OpenMore(1);
            Shows(More + "Wishing/ActivityDesc/LabelCost", "消耗金判：50");
            // The notices show in reverse order of the reply's list: Bo before Mei.
            Shows(More + "Wishing/Broadcast", "Bo won 60\nMei won 80");
            Click(More + "Wishing/ActivityDesc/ButtonWish");
            Sent(server, "24-23", "{\"activity_id\":9}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
            // The wish's own msg is added below the earlier notices.
            Shows(More + "Wishing/Broadcast", "Bo won 60\nMei won 80\nTester won 75");
        });
    }

    [Fact]
    public void WishingRefusesAWishOnceTheChancesAreUsed()
    {
        Play(WishingWorld(2), MoreTables, server =>
        {
            OpenMore(1);
            // With both chances used the cost label changes and the wish button is disabled.
            Shows(More + "Wishing/ActivityDesc/LabelCost", "您本次活動機會已全部用完");
            Assert.False(TestGame.Find(More + "Wishing/ActivityDesc/ButtonWish").GetComponent<UIButton>().isEnabled);
        });
    }

    private static string PlateWorld()
    {
        // Ten rewards of id 99902, numbered 10 to 100, shared by the three plates; only the
        // diamond plate, type 3, has pnum 1 and score 1000. 24-14 rewards 30 of the same id.
        string list = "[ " + string.Join(", ", Enumerable.Range(1, 10).Select(n => "{ \"bid\": 9, \"id\": 99902, \"num\": " + (n * 10) + " }")) + " ]";
        return MoreReplies("\"24-13\": { " + Ok + ", \"remainingTime\": 7200, \"time_str\": \"\", \"listInfo\": [ "
            + "{ \"type\": 1, \"pmoney\": 60, \"score\": 0, \"pnum\": 0, \"list\": " + list + " }, "
            + "{ \"type\": 2, \"pmoney\": 300, \"score\": 0, \"pnum\": 0, \"list\": " + list + " }, "
            + "{ \"type\": 3, \"pmoney\": 1000, \"score\": 1000, \"pnum\": 1, \"list\": " + list + " } ] }, "
            + "\"24-14\": { " + Ok + ", \"rewardinfo\": { \"bid\": 9, \"id\": 99902, \"num\": 30 }, \"inkey\": 2 }");
    }

    [Fact]
    public void LuckyPlateSpinsTheDiamondPlateAndShowsItsReward()
    {
        Play(PlateWorld(), MoreTables, server =>
        {
            OpenMore(2);
            // The diamond plate is selected on opening and shows its pnum of 1.
            Shows(More + "LuckyPlate/LuckPlate/RollPlate/Times", "次數:1");
            // One background child for each of the plate's ten rewards.
            Assert.Equal(10, TestGame.WaitFor(More + "LuckyPlate/LuckPlate/Background").transform.childCount);
            Assert.Null(TestGame.Find(More + "LuckyPlate/BoxColloder"));
            Click(More + "LuckyPlate/LuckPlate/RollPlate");
            // ltype 3 names the diamond plate; activity_id 24 is LuckyPlate's id in MoreIds.
            Sent(server, "24-14", "{\"ltype\":3,\"activity_id\":24}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
        });
    }

    [Fact]
    public void LuckyPlatesBronzePlateAsksForTheDaysRecharge()
    {
        Play(PlateWorld(), MoreTables, server =>
        {
            OpenMore(2);
            Click(More + "LuckyPlate/Level/GreenQuality");
            // The bronze plate, type 1, has pnum 0, so the count reads 0 and the roll button turns
            // gray.
            Shows(More + "LuckyPlate/LuckPlate/RollPlate/Times", "次數:0");
            Assert.Equal("Gray_Plate", TestGame.Find(More + "LuckyPlate/LuckPlate/RollPlate").GetComponent<UISprite>().spriteName);
            // The description names the plate's pmoney 60 as the day's recharge it needs.
            Shows(More + "LuckyPlate/Level/Description/Desc", "[ff8400]當日累積儲值[-][fff600]60[-][ff8400]金判\n即可開啟[-][00fefb]青銅[-][ff8400]檔幸運轉盤[-]\n[ffffff]每日僅限一次[-]");
        });
    }

    #endregion

    #region The family's GrabPearl

    private const string Grab = City + "GrabPearl/";

    /// <summary>
    /// Dragons holds 12 dragon balls against Tigers' 3; crew_list starts with the player, 10001,
    /// then Mei and Bo.
    /// </summary>
    private const string GrabWorld = "\"9-37\": { " + Ok + ", \"grab_num\": 5, \"recover_time\": 100, \"hostile_list\": [], "
        + "\"family_list\": [ { \"family_id\": 7, \"family_name\": \"Dragons\", \"level\": 2, \"dragon_ball_num\": 12, \"crew_num\": 5, \"battle_num\": 900, \"defend_rate\": \"10\" }, "
        + "{ \"family_id\": 8, \"family_name\": \"Tigers\", \"level\": 1, \"dragon_ball_num\": 3, \"crew_num\": 2, \"battle_num\": 300, \"defend_rate\": \"0\" } ], "
        + "\"crew_list\": [ { \"user_id\": 10001, \"img_id\": 1, \"nick_name\": \"Tester\" }, { \"user_id\": 21, \"img_id\": 1, \"nick_name\": \"Mei\" }, { \"user_id\": 22, \"img_id\": 1, \"nick_name\": \"Bo\" } ] }";

    private static readonly string[] GrabTables = { "XmlBallRob", "<data can_rob=\"10\" building_change=\"0,1|5,2|10,3\" recover_time=\"3600\" />", "XmlBpMenbers", "<data id=\"1\" />" };

    // The family screen opens GrabPearl from its activity list (ArmyNavigations.OnShow); then the
    // richest family's window and the team window.
    private static void OpenTeam()
    {
        ModuleManager.Show("GrabPearl");
        Transform page = Item(Grab + "ScrollView/ListContent", 0);
        // The first page fills after the 9-37 reply; its Grid must hold both families before one
        // is clicked.
        TestGame.RunUntil(() => page.Find("Grid") != null && page.Find("Grid").childCount == 2);
        // Child 0 is Dragons, as the window's name label then checks.
        TestGame.Click(page.Find("Grid").GetChild(0).gameObject);
        Shows(Grab + "SnatchWin/From/GangName/GangNameLabel", "Dragons");
        Click(Grab + "SnatchWin/From/SnatchBtn");
        // The team window starts with the player in its first place.
        Shows(Grab + "GrabTeamWin/Bom/BomCanvas/ScrollView/PlayCanvas/Play1/Name", "Tester");
    }

    [Fact]
    public void GrabPearlLeadsATeamOfThreeAgainstTheRichestFamily()
    {
        Play(GrabWorld, GrabTables, server =>
        {
            OpenTeam();
            Transform members = TestGame.WaitFor(Grab + "GrabTeamWin/Top/TopCanvas/ScrollView/ListContent").transform;
            // The member list holds only the other two crew, Mei and Bo; waiting for Bo's name
            // means the list has filled.
            TestGame.RunUntil(() => members.childCount == 2 && members.GetChild(1).Find("Name").GetComponent<UILabel>().text == "Bo");
            TestGame.Click(members.GetChild(0).Find("CheckToggle").gameObject);
            TestGame.Click(members.GetChild(1).Find("CheckToggle").gameObject);
            // Ticking Mei and Bo fills places 2 and 3, Bo in the third.
            Shows(Grab + "GrabTeamWin/Bom/BomCanvas/ScrollView/PlayCanvas/Play3/Name", "Bo");
            Click(Grab + "GrabTeamWin/Bom/PlayBtn");
            Shows("Alert(Clone)/uiText", "確定要帶領隊伍攻打Dragons家族了嗎？");
            Click("Alert(Clone)/yesButton");
            // fight_ids joins the three user ids with | in place order, and enemy_family_id 7 is
            // Dragons.
            Sent(server, "9-38", "{\"fight_ids\":\"10001|21|22\",\"enemy_family_id\":7,\"dragon_type\":99913}");
        });
    }

    [Fact]
    public void GrabPearlRefusesATeamOfLessThanThree()
    {
        Play(GrabWorld, GrabTables, server =>
        {
            OpenTeam();
            Click(Grab + "GrabTeamWin/Bom/PlayBtn");
            // With only the player in the team, the play button raises this alert.
            Alerted("請組織好一個3人隊伍再開戰");
        });
    }

    #endregion
}
