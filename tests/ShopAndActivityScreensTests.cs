/*
 * Drives the game's shop, recharge, activity, social and mini-game screens against a fake game
 * server seeded with each test's own JSON replies and XML tables. Play starts that server, enters
 * the City and always stops the server afterward. Small helpers open a screen the way a player or
 * another screen would, then wait on the UI tree until a label, list row or toggle reaches the
 * expected state. Each test then checks the request body the screen sent, or checks that no
 * request went out when the client itself refused the action. Reply maps are built by joining
 * "command: value" fragments with commas, so every fragment must join into one valid JSON object
 * body.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

// The social, shop, activity and game screens, each opened from the City as the game opens it,
// against a world of the test's own: its main action's request and what the screen shows of the
// reply, then the client checks and failure replies that the screens rest on.
[Collection("PlayerLoop")]
public class ShopAndActivityScreensTests
{
    /// <summary>
    /// The standard successful actionResult fragment for replies that nest their result one level
    /// down. Splice it first inside a reply object, before the reply's own fields.
    /// </summary>
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    /// <summary>
    /// Root path of the City's module anchor. Each screen opened from the City is looked up as City
    /// plus its module name.
    /// </summary>
    private const string City = "City/anchorModule/";

    // A reply that carries its result at the root, as the buy and send replies do.
    private static string Done(string msg = "")
    {
        // msg is inserted verbatim between quotes. Done() yields { "status": 0, "result": 1,
        // "msg": "" }, and Done("Sent") sets msg to Sent, which the Alerted checks then expect to
        // see.
        return "{ \"status\": 0, \"result\": 1, \"msg\": \"" + msg + "\" }";
    }

    // The server with the sample world and these replies and tables (on a channel with vip on if
    // asked), in the City; then the test.
    private static void Play(string replies, string[] tables, Action<Server> test, bool vip = false)
    {
        // With vip set, the server is started on the named channel with flag 1 instead of the
        // default start; otherwise the two paths take the same replies and tables.
        Server server = vip ? TestGame.StartWithChannel("vip", 1, replies, tables) : TestGame.Start(replies, tables);
        // The try/finally stops the server even when EnterCity or the test body throws. Otherwise
        // a failed test would leave a server running for the next test in the shared PlayerLoop
        // collection.
        try
        {
            TestGame.EnterCity();
            test(server);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    /// <summary>
    /// Path of the City's bottom navigation buttons. Shop, Activity and Training are opened through
    /// it.
    /// </summary>
    private const string Bottom = "AnchorBottom/Navigations/";
    /// <summary>
    /// Path of the buttons under the bottom bar's More sub-navigation. Most secondary screens such
    /// as SecretStore, Friend and Chart are opened from here.
    /// </summary>
    private const string More = "AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/";

    // The module of a City button; in a module list (Activity, Training) then the item that shows
    // the module named.
    private static void Open(string button, string item = null)
    {
        // OpenFromCity returns the module GameObject, and its name completes the list path below.
        // For screens that open straight to their content, no item is given and nothing more is
        // done.
        GameObject module = TestGame.OpenFromCity(button);
        if (item != null)
        {
            // Screens that list sub-modules show them as ListContent rows. Each row has an Image
            // sprite named after the module it opens.
            Transform list = TestGame.WaitFor(City + module.name + "/ScrollView/ListContent").transform;
            // Rebuilt on each call because rows may still be arriving. It returns the first row
            // whose Image sprite name equals item, or null while none does.
            Func<UISprite> image = () => Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Image").GetComponent<UISprite>()).FirstOrDefault(s => s.spriteName == item);
            // Waits until the row has been created and its sprite assigned. The click below would
            // fail on a null if it ran before then.
            TestGame.RunUntil(() => image() != null);
            TestGame.Click(image().gameObject);
        }
    }

    // A module that another screen opens, as that screen's code does, once the City has started.
    private static void Show(string module)
    {
        // The City object may exist before ModuleManager has registered it. Showing a module
        // before that would happen before the City has started.
        GameObject city = TestGame.WaitFor("City");
        // Compares by reference, so the wait ends only once ModuleManager.City is the same
        // instance just found.
        TestGame.RunUntil(() => ModuleManager.City == city);
        ModuleManager.Show(module);
    }

    // The sample world's player (its 1-2 reply) with one field changed ("ext_icon[9]" an element).
    private static string Player(string field, int value)
    {
        // Walks up from the test binary's folder until an ancestor holds
        // stubs/GameServer/world.json. This lets the test find the sample world however deep the
        // build output sits.
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        // Only the sample world's 1-2 reply is taken. The result replaces that one reply while
        // every other sample reply stays as it is.
        JsonNode reply = JsonNode.Parse(File.ReadAllText(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))["replies"]["1-2"];
        // A bracket marks an array element. For "ext_icon[9]", the bracket sits at index 8, so the
        // array is ext_icon and "9]" trimmed gives element 9; for "vip_lv" there is no bracket and
        // the field is set directly.
        int bracket = field.IndexOf('[');
        if (bracket < 0)
        {
            reply["playerVO"][field] = value;
        }
        else
        {
            reply["playerVO"][field.Substring(0, bracket)][int.Parse(field.Substring(bracket + 1).TrimEnd(']'))] = value;
        }
        // Returns a "1-2": {...} fragment ready to join with other replies. The changed value
        // overrides the sample player wherever the server uses this map.
        return "\"1-2\": " + reply.ToJsonString();
    }

    // MoreActivity from the City's button, listing these activities; it shows the first.
    private static void PlayActivities(int[] ids, string replies, string[] tables, Action<Server> test, bool vip = false)
    {
        // The activity list reply always comes first. A comma is added only when there are further
        // replies, so an empty replies string does not leave a dangling comma in the joined JSON.
        Play(Activities(ids) + (replies == "" ? "" : ", " + replies), ActivityTable(tables, ids), server =>
        {
            // MoreActivity sits under the City's top bar, not the bottom bar. Opening it selects
            // the first listed activity, which is what most callers check first.
            Open("AnchorTop/SubNavigations/MoreActivity");
            test(server);
        }, vip);
    }

    // The n-th button of MoreActivity's list.
    private static void ClickActivity(int n)
    {
        // n counts from 0 in the order the ids were passed to PlayActivities. ClickActivity(1)
        // selects the second activity.
        TestGame.Click(Item(City + "MoreActivity/Top/ScrollView/ListContent", n).gameObject);
    }

    // MoreActivity's 24-12 reply and the XmlHuodongHeroShow rows that list these activity ids.
    private static string Activities(params int[] ids)
    {
        // Each id becomes an active entry whose seri equals its id. Activities(29) yields "24-12":
        // { ...Ok, "active": [ { "id": 29, "active": 1, "ctype": 0, "seri": 29 } ] }.
        return "\"24-12\": { " + Ok + ", \"active\": [ " + string.Join(", ", ids.Select(id => "{ \"id\": " + id + ", \"active\": 1, \"ctype\": 0, \"seri\": " + id + " }")) + " ] }";
    }

    /// <summary>
    /// Tables are passed as alternating name and XML content entries. This appends the
    /// XmlHuodongHeroShow pair after the caller's own pairs.
    /// </summary>
    private static string[] ActivityTable(string[] tables, params int[] ids)
    {
        // Each row's id is the activity id plus 100, and huodongid and realid carry the activity
        // id itself. Activity 18 gets the row id="118" huodongid="18" realid="18".
        string rows = string.Concat(ids.Select(id => "<data id=\"" + (id + 100) + "\" name=\"A\" huodongid=\"" + id + "\" show=\"\" gift=\"\" realid=\"" + id + "\" />"));
        return tables.Concat(new string[] { "XmlHuodongHeroShow", rows }).ToArray();
    }




    /// <summary>
    /// Tells whether the fake server has logged any request for the given command. Tests use it to
    /// prove that a client-side check stopped a request before it left.
    /// </summary>
    private static bool Received(Server server, string command)
    {
        // Received is locked because the server fills it while the test reads it.
        lock (server.Received)
        {
            // The trailing space matches the command exactly. A check for "22-4" does not count a
            // "22-41" line.
            return server.Received.Any(l => l.StartsWith(command + " "));
        }
    }

    // The n-th item (from 0) that a list or grid under path shows.
    private static Transform Item(string path, int n)
    {
        // Waits on the list first, then on its children. Rows are often created after the list
        // itself, once a reply has been read.
        GameObject list = TestGame.WaitFor(path);
        // childCount must exceed n: for n = 1 at least two rows have to exist before child 1 is
        // returned.
        TestGame.RunUntil(() => list.transform.childCount > n);
        return list.transform.GetChild(n);
    }

    // What a label under node shows, once its renderer has its data.
    private static void Shows(Transform node, string path, string text)
    {
        // The label is taken once. Only its text is polled, which assumes the renderer keeps the
        // same UILabel while its data arrives.
        UILabel label = node.Find(path).GetComponent<UILabel>();
        // The text is polled because renderers fill labels a frame or more after the row appears.
        // The Assert that follows turns a timeout into a readable mismatch.
        TestGame.RunUntil(() => label.text == text);
        Assert.Equal(text, label.text);
    }

    /// <summary>
    /// With no path, the node itself is clicked. This is used for rows whose whole object is the
    /// button, such as Ghost's grid entries.
    /// </summary>
    private static void Click(Transform node, string path = null)
    {
        TestGame.Click((path == null ? node : node.Find(path)).gameObject);
    }

    private static UIToggle Tab(string path)
    {
        // Tab toggles are read through UIToggle.value, so tests can check that choosing one tab
        // turned the others off.
        return TestGame.WaitFor(path).GetComponent<UIToggle>();
    }

    #region Shops

    /// <summary>
    /// Two sections. 22-1 lists hero shops 3101 (has 1) and 3102 (downtime 3600, gold_cost 280).
    /// 22-3 lists goods 1 (bproc 5, proc_count 0) and 2 (bproc 0, proc_count 3). The trailing ", "
    /// lets a test append one more reply directly.
    /// </summary>
    private const string ShopWorld = "\"22-1\": { " + Ok + ", \"shopList\": [ { \"shopid\": 3101, \"downtime\": 0, \"has\": 1 }, { \"shopid\": 3102, \"downtime\": 3600, \"gold_cost\": 280 } ] }, "
        + "\"22-3\": { " + Ok + ", \"shopList\": [ { \"shopid\": 1, \"bproc\": 5, \"proc_count\": 0 }, { \"shopid\": 2, \"bproc\": 0, \"proc_count\": 3 } ] }, ";

    /// <summary>
    /// The item rows give goods 1 no daily limit and goods 2 a limit of 3. Against the 22-3 counts,
    /// this leaves the key with no buys left for today. The two hero shop rows name the 22-1
    /// offers.
    /// </summary>
    private static readonly string[] ShopTables =
    {
        "XmlItemShop", "<data id=\"1\" name=\"Tonic\" desc=\"A tonic\" gold_cost=\"20\" times_limit_every=\"0\" goods_show=\"1,1001\" need_cost_change=\"0,0,0\" />"
            + "<data id=\"2\" name=\"Key\" desc=\"A key\" gold_cost=\"50\" times_limit_every=\"3\" goods_show=\"1,1002\" need_cost_change=\"0,0,0\" />",
        "XmlHerosShop", "<data id=\"3101\" name=\"Silver\" gift=\"\" /><data id=\"3102\" name=\"Gold\" gift=\"\" />",
    };

    [Fact]
    public void ShopGoodsTabListsTheGoodsAndBuysOne()
    {
        // Only the 22-4 buy reply is added to the shop world. The goods tab's list comes from the
        // 22-3 section, so no separate reply is needed.
        Play(ShopWorld + "\"22-4\": " + Done(), ShopTables, server =>
        {
            Open(Bottom + "Shop");
            // Opening the shop asks for its hero offers with an empty body before any tab is used.
            Sent(server, "22-1", "{}");
            // Waits for the hero offer canvas before switching tabs. Switching earlier could race
            // the screen's own first layout.
            TestGame.WaitFor(City + "Shop/PackageHeroCanvs/CenterCanvas");
            TestGame.Click(TestGame.WaitFor(City + "Shop/Menu/TabGoods"));
            // The tabs exclude each other.
            Assert.False(Tab(City + "Shop/Menu/TabPleaseGod").value);
            // Row 0 is goods 1. Its description from the table is wrapped in the colour code the
            // renderer applies.
            Shows(Item(City + "Shop/Canvas/ScrollView/ListContent", 0), "Canvas/GoodsInfoLabel", "[4A190A]A tonic[-]");
            // Row 1 is goods 2. Its limit of 3 against 3 buys leaves 0 for today.
            Shows(Item(City + "Shop/Canvas/ScrollView/ListContent", 1), "Canvas/AlsoLabel", "(今日還可購買0個)");

            Click(Item(City + "Shop/Canvas/ScrollView/ListContent", 0), "BuyBtn");
            TestGame.Click(TestGame.WaitFor(City + "Shop/ShopBuyWin/YesBtn"));
            // One tonic is bought, so the request carries shopid 1 and num 1.
            Sent(server, "22-4", "{\"shopid\":1,\"num\":1}");
            // The success text is built on the client from the quantity and the table's name; the
            // reply's empty msg plays no part in it.
            Alerted("購買成功,獲得1個Tonic");
        });
    }

    [Fact]
    public void ShopDrawShowsTheDrawnHeroAndItsButtonsOnceAndTenTimes()
    {
        // Adding cur_num to the first shop marks its single draw. The 22-2 value is an array: its
        // first reply answers the single draw with hero 2, and its second answers the ten draw
        // with heroes 1 and 2.
        Play(ShopWorld.Replace("\"has\": 1", "\"has\": 1, \"cur_num\": 10") + "\"22-2\": [ { " + Ok + ", \"heroinfo\": [ 2 ] }, { " + Ok + ", \"heroinfo\": [ 1, 2 ] } ]",
            ShopTables.Concat(new string[] { "XmlHero", "<data id=\"1\" name=\"少俠\" head_icon=\"head_1\" gender=\"1\" quality=\"3\" /><data id=\"2\" name=\"Mei\" head_icon=\"head_2\" body_img=\"body_2\" quality=\"4\" />" }).ToArray(), server =>
        {
            Open(Bottom + "Shop");
            // Clicking the first offer's image draws once from shop 3101.
            TestGame.Click(TestGame.WaitFor(City + "Shop/PackageHeroCanvs/CenterCanvas/PackageHero0/Image"));
            Sent(server, "22-2", "{\"shopid\":3101,\"buy_proc\":1}");
            // The draw's animations play to their end: the hero and the buttons show.
            const string win = City + "Shop/ShopHeroShowWin(Clone)/";
            // Mei is hero 2 from the first 22-2 reply, so her table row gives the name.
            TestGame.Shows(win + "Infomation/Name", "Mei");
            TestGame.WaitFor(win + "OnceHero/Body");
            // Animation2 is removed when it finishes. The wait ends there, so the button checks
            // below see the settled window.
            TestGame.RunUntil(() => TestGame.Find(win + "Animation2") == null);
            Assert.Null(TestGame.Find(win + "Animation2"));
            // Mei's quality 4 shows four stars, and no share code until Share is asked for.
            Transform stars = TestGame.WaitFor(win + "Infomation/Quality/Stars").transform;
            // Only active star objects count. Mei's quality 4 leaves four of the row's stars
            // shown.
            Assert.Equal(4, Enumerable.Range(0, stars.childCount).Count(i => stars.GetChild(i).gameObject.activeSelf));
            Assert.Null(TestGame.Find(win + "Share"));
            // The ten draw is asked for from the single draw's window. It sends buy_proc 10 to the
            // same shop.
            TestGame.Click(TestGame.WaitFor(win + "Infomation/OnceButton/BuyTen"));
            Sent(server, "22-2", "{\"shopid\":3101,\"buy_proc\":10}");
            // The ten draw's heroes come at the second animation's frame 6, then its buttons.
            TestGame.WaitFor(win + "Infomation/MoreButton/NormalBuyTen");
            // The second 22-2 reply lists two heroes, so two hero renderers are built under
            // MoreHero.
            Assert.Equal(2, TestGame.Find(win + "MoreHero").GetComponentsInChildren<UIShopHeroItemRender>().Length);
        });
    }

    [Fact]
    public void ShopRefusesTheSoldOutItemAndShowsAFailedBuysMessage()
    {
        // The buy reply fails with result 0, and its msg is what the client is expected to show.
        Play(ShopWorld + "\"22-4\": { \"status\": 0, \"result\": 0, \"msg\": \"Not enough gold\" }", ShopTables, server =>
        {
            Open(Bottom + "Shop");
            Sent(server, "22-1", "{}");
            TestGame.WaitFor(City + "Shop/PackageHeroCanvs/CenterCanvas");
            TestGame.Click(TestGame.WaitFor(City + "Shop/Menu/TabGoods"));
            // The key's daily buys are used up: the client stops it.
            Shows(Item(City + "Shop/Canvas/ScrollView/ListContent", 1), "Canvas/AlsoLabel", "(今日還可購買0個)");
            // Clicking the used-up key must be stopped on the client. The Received check below
            // proves that no 22-4 left.
            Click(Item(City + "Shop/Canvas/ScrollView/ListContent", 1), "BuyBtn");
            Alerted("購買次數已經用完");
            Assert.False(Received(server, "22-4"));

            Click(Item(City + "Shop/Canvas/ScrollView/ListContent", 0), "BuyBtn");
            // The tonic has no limit, so the confirm window opens. The server's refusal then
            // surfaces as an alert carrying its msg.
            TestGame.Click(TestGame.WaitFor(City + "Shop/ShopBuyWin/YesBtn"));
            Alerted("Not enough gold");
        });
    }

    [Fact]
    public void ShopClosedBeforeItsHeroOffersComeLogsNoException()
    {
        // The hero offers' list (22-1) is not answered, so the offer tiles have no data.
        Play("\"22-1\": []", new string[0], server =>
        {
            Open(Bottom + "Shop");
            Sent(server, "22-1", "{}");
            // The engine stand-in logs an exception thrown by a script to standard error.
            StringWriter log = new StringWriter();
            // The old writer is kept so the finally can put it back. Otherwise later tests in the
            // run would write to a discarded StringWriter.
            TextWriter error = Console.Error;
            Console.SetError(log);
            try
            {
                // Main in the bottom bar leaves the shop. The path is built from the City object,
                // not the module anchor, because the bar sits there.
                TestGame.Click(TestGame.WaitFor("City/" + Bottom + "Main"));
                TestGame.RunUntil(() => TestGame.Find(City + "Shop") == null);
            }
            finally
            {
                Console.SetError(error);
            }
            Assert.Null(TestGame.Find(City + "Shop"));
            // Any exception a shop script threw while closing would appear in the captured text.
            Assert.DoesNotContain("Exception", log.ToString());
        });
    }

    [Fact]
    public void SundriesShopInMoreActivityBuysAnItemAndCountsItsBuysDown()
    {
        // Item 1 has hnum 2 of pnum 5 and item 2 has hnum 0 of pnum 1. The 24-31 reply grants item
        // 1001 ×2 as the buy's reward.
        string replies = Activities(29) + ", \"24-30\": { " + Ok + ", \"remainingTime\": 7200, \"time_str\": \"\", \"listInfo\": [ "
            + "{ \"id\": 1, \"gold\": 30, \"hnum\": 2, \"pnum\": 5, \"oldold\": 60, \"list\": [ { \"bid\": 1, \"id\": 1001, \"num\": 2 } ] }, "
            + "{ \"id\": 2, \"gold\": 80, \"hnum\": 0, \"pnum\": 1, \"oldold\": 100, \"list\": [ { \"bid\": 1, \"id\": 1002, \"num\": 1 } ] } ] }, "
            + "\"24-31\": { " + Ok + ", \"rewardinfo\": [ { \"bid\": 1, \"id\": 1001, \"num\": 2 } ] }";
        // Calls Play directly with the activity list and table, so the test can open MoreActivity
        // itself. Activity 29 is the only one listed, so it shows first.
        Play(replies, ActivityTable(new string[0], 29), server =>
        {
            Open("AnchorTop/SubNavigations/MoreActivity");
            string list = City + "MoreActivity/SundriesShop/Goods/ScrollView/ListContent";
            // Row 1 is item 2 and reads its hnum over its pnum, which is 0/1.
            Shows(Item(list, 1), "Times", "[00FF00]剩餘次數:[-]\n[FFFFFF]0/1");

            Click(Item(list, 0), "Change");
            // Buying sends the activity id, the row's id and a quantity of 1.
            Sent(server, "24-31", "{\"activity_id\":29,\"id\":1,\"num\":1}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
            // After the buy, row 0's hnum of 2 is counted down on the client to 1 against its pnum
            // of 5.
            Shows(Item(list, 0), "Times", "[00FF00]剩餘次數:[-]\n[FFFFFF]1/5");
        });
    }


    // The goods of a store reply (SecretStore, HellStore, DiamondBattleStore): the second one bought.
    private const string StoreGoods = "\"shopList\": [ { \"bid\": 1, \"ctype\": \"item\", \"id\": 1001, \"sid\": 1, \"num\": 2, \"has\": 0 }, "
        + "{ \"bid\": 1, \"ctype\": \"item\", \"id\": 1002, \"sid\": 2, \"num\": 1, \"has\": 1 } ], \"ctime\": 3600, \"fcount\": 2";

    /// <summary>
    /// Item names and icons for the goods and for the two currencies 12093 and 12113. HellStore and
    /// DiamondBattleStore name their prices after these currencies.
    /// </summary>
    private const string Directs = "<data id=\"1001\" name=\"Tonic\" head_icon=\"d1\" quality=\"2\" /><data id=\"1002\" name=\"Key\" head_icon=\"d2\" quality=\"3\" />"
        + "<data id=\"12093\" name=\"Soul\" head_icon=\"soul\" /><data id=\"12113\" name=\"Red\" head_icon=\"red\" />";

    // A store's eight slots: the reply's goods, the bought one's button off; then the first bought.
    private static void BuyInStore(Server server, string grid, string buy, string price, string command)
    {
        // Slot 0's price comes from its table row's spend_num of 30. The price path differs
        // between stores, so the caller passes it.
        Shows(Item(grid, 0), price, "30");
        // Slot 1 is the bought one. Its button turns off once the renderer reads has 1.
        TestGame.RunUntil(() => !Item(grid, 1).Find(buy).GetComponent<UIButton>().isEnabled);
        Assert.False(Item(grid, 1).Find(buy).GetComponent<UIButton>().isEnabled);
        Click(Item(grid, 0), buy);
        // Every store is asked with the same body, the slot's sid 1 and item id 1001; only the
        // command differs.
        Sent(server, command, "{\"sid\":1,\"id\":1001}");
    }

    [Fact]
    public void SecretStoreShowsItsGoodsAndBuysOne()
    {
        // The 22-5 reply gives seyen 120 and fcount 2 with the shared goods, and 22-6 succeeds.
        // XmlMystery gives slot 1 a price of 30.
        Play("\"22-5\": { " + Ok + ", " + StoreGoods + ", \"seyen\": 120, \"ngold\": 20 }, \"22-6\": " + Done(),
            new string[] { "XmlMystery", "<data id=\"1\" spend_type=\"99906\" spend_num=\"30\" /><data id=\"2\" spend_type=\"99902\" spend_num=\"50\" />", "XmlItemDirect", Directs }, server =>
        {
            Open(More + "SecretStore");
            // seyen 120 is shown in yellow on the store's top bar.
            TestGame.Shows(City + "SecretStore/TopInfo/JingyuanValue", "[FFFF00]120[-]");
            // fcount 2 is the number of free refreshes shown at the bottom.
            TestGame.Shows(City + "SecretStore/BottomInfo/RefreshTime", "可免費重新整理[00FF00]2[-]次");
            BuyInStore(server, City + "SecretStore/GoodsBackground/GoodsGrid", "Buy", "ItemPrice/Price", "22-6");
            Alerted("兌換成功!");
        });
    }

    [Fact]
    public void HellStoreShowsItsGoodsAndBuysOne()
    {
        // 33-10 returns only the shared goods. XmlHellShop prices slot 1 in item 12093, which
        // Directs names Soul.
        Play("\"33-10\": { " + Ok + ", " + StoreGoods + " }, \"33-11\": " + Done(),
            new string[] { "XmlHellShop", "<data id=\"1\" spend_type=\"6,12093\" spend_num=\"30\" /><data id=\"2\" spend_type=\"9,99902\" spend_num=\"50\" />", "XmlItemDirect", Directs }, server =>
        {
            // As HellBattleController opens it.
            Show("HellStore");
            // The heading carries the price item's name, Soul, read from XmlItemDirect through
            // spend_type 6,12093.
            TestGame.Shows(City + "HellStore/TopInfo/Jingyuan", "[FFFF00]您當前Soul數:");
            BuyInStore(server, City + "HellStore/GoodsBackground/GoodsGrid", "Buy", "ItemPrice/Price", "33-11");
            Alerted("兌換成功");
        });
    }

    [Fact]
    public void DiamondBattleStoreShowsAFailedBuysMessage()
    {
        // The store's list succeeds but its buy reply fails with result 0. The refusal text comes
        // only from that msg.
        Play("\"39-5\": { " + Ok + ", " + StoreGoods + " }, \"39-6\": { \"status\": 0, \"result\": 0, \"msg\": \"Not enough red diamonds\" }",
            new string[] { "XmlRedShop", "<data id=\"1\" spend_type=\"6,12113\" spend_num=\"30\" /><data id=\"2\" spend_type=\"9,99902\" spend_num=\"50\" />", "XmlItemDirect", Directs }, server =>
        {
            // As DiamondBattleController opens it.
            Show("DiamondBattleStore");
            TestGame.Shows(City + "DiamondBattleStore/TopInfo/Title", "紅鑽商城");
            // This store's slots nest the item renderer one level deeper, so the button and price
            // paths include it.
            BuyInStore(server, City + "DiamondBattleStore/GoodsBackground/GoodsGrid", "HellStoreItemRenderer(Clone)/Buy", "HellStoreItemRenderer(Clone)/ItemPrice/Price", "39-6");
            Alerted("Not enough red diamonds");
        });
    }

    #endregion

    #region Recharge activities

    /// <summary>
    /// The common card's condition is met at have_pay 60 against need_gold 60 and pays 100 a day.
    /// The luxury card's lux_have_pay 0 is short of its 300.
    /// </summary>
    private const string MonthCardWorld = "\"25-12\": { " + Ok + ", \"buy_status\": 0, \"reward\": [ { \"bid\": 9, \"id\": 99902, \"num\": 100 } ], \"max_day\": 30, \"have_pay\": 60, \"need_gold\": 60, "
        + "\"luxury\": { \"lux_buy_status\": 0, \"lux_reward\": [ { \"bid\": 9, \"id\": 99902, \"num\": 200 } ], \"lux_max_day\": 30, \"lux_have_pay\": 0, \"lux_need_gold\": 300 } }";

    /// <summary>
    /// VIP level 1's gift string holds two entries separated by |, so VipWelfare lists two rewards
    /// for it.
    /// </summary>
    private static readonly string[] VipTables = { "XmlVip", "<data vip_level=\"1\" VIP_gift=\"1,1001,2|1,1002,1\" />", "XmlItemDirect", Directs };

    [Fact]
    public void MoreActivityListsItsActivitiesAndSwitchesBetweenThem()
    {
        // Month card (18) and VIP welfare (19) are listed in that order. Selecting the second
        // sends 25-15, answered by a plain success.
        PlayActivities(new int[] { 18, 19 }, MonthCardWorld + ", \"25-15\": " + Done(), VipTables, server =>
        {
            // The month card shows first. Its daily gift text carries the 100 from the reply's
            // reward.
            TestGame.Shows(City + "MoreActivity/MonthCard/CenterCanvas/CommonMonthCard/Description/GiveGold", "每日贈送100金判");
            // FirstCharge is not in this list, yet the model still returns its activity data and
            // icon name.
            Assert.Equal("FirstChargeIcon", ModelManager.GetModel<MoreActivityModel>().GetActivityData("FirstCharge").activityIcon);
            ClickActivity(1);
            Sent(server, "25-15", "{}");
            TestGame.WaitFor(City + "MoreActivity/VipWelfare");
            // Switching activities removes the previous one's screen rather than hiding it under
            // the new one.
            TestGame.RunUntil(() => TestGame.Find(City + "MoreActivity/MonthCard") == null);
            Assert.Null(TestGame.Find(City + "MoreActivity/MonthCard"));
        });
    }

    [Fact]
    public void MonthCardBuysTheCardWhoseConditionIsMet()
    {
        PlayActivities(new int[] { 18 }, MonthCardWorld + ", \"25-14\": " + Done(), new string[0], server =>
        {
            // have_pay and need_gold fill the condition as 60/60 in green.
            TestGame.Shows(City + "MoreActivity/MonthCard/CenterCanvas/CommonMonthCard/Description/Condition", "儲值達到   [00FF00]60/60[-] 即可購買");
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/MonthCard/CenterCanvas/CommonMonthCard/Description/Buy"));
            // The common card is type 0 in the buy request.
            Sent(server, "25-14", "{\"type\":0}");
            Alerted("購買成功");
        });
    }

    [Fact]
    public void VipWelfareClaimsTheDailyRewardsOfTheVipLevel()
    {
        // The player is raised to VIP 1 through the 1-2 reply. The 25-15 reply adds cold_time 1
        // beside its result fields.
        PlayActivities(new int[] { 19 }, Player("vip_lv", 1) + ", \"25-15\": { \"status\": 0, \"result\": 1, \"msg\": \"\", \"cold_time\": 1 }, \"25-16\": " + Done(), VipTables, server =>
        {
            TestGame.Shows(City + "MoreActivity/VipWelfare/VipWelfare/Title/Label", "VIP1每日福利");
            // Item waits for the second reward row, then counts its siblings: both entries of the
            // VIP 1 gift string.
            Assert.Equal(2, Item(City + "MoreActivity/VipWelfare/VipWelfare/ScrollPanel", 1).parent.childCount);
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/VipWelfare/VipWelfare/GetWelfare"));
            Sent(server, "25-16", "{}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward");
            // After a claim the button is turned off on the client, without a further reply.
            Assert.False(TestGame.Find(City + "MoreActivity/VipWelfare/VipWelfare/GetWelfare").GetComponent<UIButton>().isEnabled);
        });
    }

    // The recharge activities check their conditions on the client before any request.
    [Fact]
    public void RechargeActivitiesRefuseWhatTheirConditionsDoNotAllow()
    {
        // One test runs three checks in order. The luxury card fails its 0 of 300, the sample
        // player has no VIP level, and the growth project costs more than the player's gold.
        PlayActivities(new int[] { 18, 19, 3 }, MonthCardWorld + ", \"25-15\": " + Done() + ", \"24-7\": { " + Ok + ", \"get\": 0, \"buy\": 500, \"list\": \"10|100|1,20|200|0\" }",
            VipTables.Concat(new string[] { "XmlResourceBaseCell", "<data id=\"99902\" name=\"Gold\" head_icon=\"gold\" quality=\"4\" />" }).ToArray(), server =>
        {
            // Waiting for the Buy label ensures the luxury card has its data before it is clicked.
            TestGame.Shows(City + "MoreActivity/MonthCard/CenterCanvas/LuxuryMonthCard/Description/Buy/Label", "購買");
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/MonthCard/CenterCanvas/LuxuryMonthCard/Description/Buy"));
            Alerted("儲值條件未達成");
            ClickActivity(1);
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/VipWelfare/VipWelfare/GetWelfare"));
            Alerted("成為VIP玩家可每日領取福利哦！");
            ClickActivity(2);
            // The project costs 500 gold; the player has 100.
            Shows(Item(City + "MoreActivity/GrowthProject/RewardList/ScrollPanel", 0), "GetReward/Label", "領取");
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/GrowthProject/Buy"));
            // The gold shortfall opens the MoneyAlert popup rather than a text alert.
            TestGame.WaitFor("MoneyAlert(Clone)");
            // None of the three screens' requests may have been sent.
            Assert.False(Received(server, "25-14") || Received(server, "25-16") || Received(server, "24-8"));
        });
    }

    [Fact]
    public void GrowthProjectClaimsAReachedLevel()
    {
        // get 1 marks the project bought. The list string holds level|reward|flag entries: level 3
        // pays 100 with flag 1, and level 20 pays 200 with flag 0.
        PlayActivities(new int[] { 3 }, "\"24-7\": { " + Ok + ", \"get\": 1, \"buy\": 50, \"list\": \"3|100|1,20|200|0\" }, \"24-8\": " + Done(),
            new string[] { "XmlResourceBaseCell", "<data id=\"99902\" name=\"Gold\" head_icon=\"gold\" quality=\"4\" />" }, server =>
        {
            string list = City + "MoreActivity/GrowthProject/RewardList/ScrollPanel";
            // The reward item's name comes from XmlResourceBaseCell id 99902.
            Shows(Item(list, 1), "Description", "[993300]達到20級即可領取200Gold[-]");
            // An already bought project keeps its Buy button off.
            Assert.False(TestGame.Find(City + "MoreActivity/GrowthProject/Buy").GetComponent<UIButton>().isEnabled);
            Click(Item(list, 0), "GetReward");
            // A growth claim is type 2 with the claimed level, here 3.
            Sent(server, "24-8", "{\"type\":2,\"level\":3}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward");
        });
    }

    /// <summary>
    /// pgold 150 is the amount reached. Tier 100 has has 1 and can be claimed; tier 300 has has 0
    /// and reads (150/300).
    /// </summary>
    private const string AccList = Ok + ", \"pgold\": 150, \"time_str\": \"\", \"remainingTime\": 7200, \"listvo\": [ "
        + "{ \"has\": 1, \"ngold\": 100, \"reward\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 } ] }, { \"has\": 0, \"ngold\": 300, \"reward\": [ { \"bid\": 1, \"id\": 1002, \"num\": 1 } ] } ]";

    // An accumulation activity: its tiers against the amount reached, and the reached one claimed.
    private static void ClaimTier(int id, string tiers, string list, string claim, string args)
    {
        // Both the list command and the claim command vary by activity; list and claim are the
        // caller's keys.
        PlayActivities(new int[] { id }, "\"" + list + "\": { " + AccList + " }, \"" + claim + "\": " + Done(), new string[] { "XmlItemDirect", Directs }, server =>
        {
            // Reassigns the captured parameter to the full scroll view path. This is safe because
            // the lambda runs once.
            tiers = City + "MoreActivity/" + tiers + "/ScrollView";
            // Only activity 5 is worded as spending; the others read as recharging. Both show
            // 150/300 in red for the unreached tier.
            Shows(Item(tiers, 1), "Label", (id == 5 ? "[00ff00]消費滿" : "[00ff00]儲值滿") + "300金判即可獲得 [ff0000](150/300)");
            Assert.False(Item(tiers, 1).Find("BtnReward").GetComponent<UIButton>().isEnabled);
            Click(Item(tiers, 0), "BtnReward");
            // args differ per activity. AccConsume's claim carries only the gold tier, while the
            // others also carry activity_id.
            Sent(server, claim, args);
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
        });
    }

    [Fact]
    public void AccPayClaimsTheTierReached()
    {
        ClaimTier(4, "AccPay", "25-4", "25-5", "{\"gold\":100,\"activity_id\":4}");
    }

    [Fact]
    public void AccPayGiftClaimsTheTierReached()
    {
        ClaimTier(32, "AccPayGift/AccPayModule(Clone)", "25-17", "25-18", "{\"gold\":100,\"activity_id\":32}");
    }

    [Fact]
    public void AccConsumeClaimsTheTierReached()
    {
        ClaimTier(5, "AccConsume/AccPayModule(Clone)", "25-6", "25-7", "{\"gold\":100}");
    }

    [Fact]
    public void RechargeRelaxClaimsTheDaysGift()
    {
        // Day 1 has has 1 with cgold 60 of ngold 60. Day 2 is empty, with cgold 0 and no reward.
        string day = "{ \"day\": 1, \"has\": 1, \"cgold\": 60, \"ngold\": 60, \"reward\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 } ] }, { \"day\": 2, \"has\": 0, \"cgold\": 0, \"ngold\": 60, \"reward\": [] }";
        PlayActivities(new int[] { 6 }, "\"25-9\": { " + Ok + ", \"curDay\": 1, \"time_str\": \"1-7\", \"remainingTime\": 7200, \"listvo\": [ " + day + " ] }, \"25-10\": " + Done(), new string[] { "XmlItemDirect", Directs }, server =>
        {
            // Unlike the other activities, its list request carries the activity id.
            Sent(server, "25-9", "{\"activity_id\":6}");
            TestGame.Shows(City + "MoreActivity/RechargeRelax/Center/DayRwardCanvas/Label", "每日儲值[ffff00]60[-]金判可領取：[00FFFF]第1天禮包[-]");
            // Only waits for the second gift row to exist before claiming. Its content is not
            // checked.
            Item(City + "MoreActivity/RechargeRelax/Center/DayRwardCanvas/ScrollView/ListContent", 1);
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/RechargeRelax/Center/DayRwardCanvas/ReceiveBtn"));
            // The claim names day 1 from curDay and the activity id.
            Sent(server, "25-10", "{\"day\":1,\"activity_id\":6}");
            // After the claim the button's label changes on the client.
            TestGame.Shows(City + "MoreActivity/RechargeRelax/Center/DayRwardCanvas/ReceiveBtn/Label", "已領取");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
        });
    }

    [Fact]
    public void FirstChargeShowsItsRewardsAndOpensTheRechargeWithoutPaying()
    {
        // Fifteen VIP description rows for levels 0 to 14, each named VIP plus its level.
        string descs = string.Concat(Enumerable.Range(0, 15).Select(i => "<data vip_level=\"" + i + "\" vip_desc=\"VIP" + i + "\" />"));
        // Two charge packages: price 30 for 60 coins and price 150 for 300 coins.
        string charges = "<data id=\"1\" charge_type=\"8\" price=\"30\" coins_num=\"60\" gave_num=\"6\" /><data id=\"2\" charge_type=\"8\" price=\"150\" coins_num=\"300\" gave_num=\"30\" />";
        // The VIP info reply sent as the recharge popup opens. The player sits at vip_lv 0 with no
        // points.
        string vip = "\"25-1\": { " + Ok + ", \"vipInfo\": { \"vip_lv\": 0, \"need_gold\": 60, \"need_gold_max\": 60, \"point\": 0, \"get_gift\": \"\" } }";
        PlayActivities(new int[] { 2 }, vip, new string[] { "XmlVipLevel", "<data id=\"0\" rewards_desc=\"1,1001,2|1,1002,1\" />", "XmlVipDesc", descs, "XmlItemDirect", Directs, "XmlCharge", charges }, server =>
        {
            // XmlVipLevel row 0's rewards_desc holds two entries, so the first charge lists two
            // rewards.
            Assert.Equal(2, Item(City + "MoreActivity/FirstCharge/Reward/ScrollView/ListContent", 1).parent.childCount);
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/FirstCharge/CenterCanvas/RechargeBtn"));
            TestGame.WaitFor("RechargePopup(Clone)/Canvas/RechargeCanvas");
            Sent(server, "25-1", "{}");
            // Opening the recharge popup pays nothing: the user's haspay stays 0.
            Assert.Equal(0, GlobalModel.GetUser().haspay);
            // The packages show, not the VIP privilege page, and Close closes on one press.
            string packages = "RechargePopup(Clone)/Canvas/RechargeCanvas/ScrollView/ListContent";
            // Row 1 is the second package. Its price 150 is shown with the currency suffix.
            Shows(Item(packages, 1), "PriceLabel", "[351600]150NT$[-]");
            // Row 0's coins_num of 60 is shown as its gold.
            Shows(Item(packages, 0), "Gold/LeftGoldNum", "[FFFAAF]60[-]");
            Assert.Null(TestGame.Find("RechargePopup(Clone)/VipPrivilegeCanvas"));
            TestGame.Click(TestGame.WaitFor("RechargePopup(Clone)/CloseBtn"));
            // The popup is destroyed on close, so a single Close click removes it entirely.
            TestGame.RunUntil(() => TestGame.Find("RechargePopup(Clone)") == null);
            Assert.Null(TestGame.Find("RechargePopup(Clone)"));
            // The popup is opened again so the privilege page can be checked on this vip channel.
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/FirstCharge/CenterCanvas/RechargeBtn"));
            // On a channel with vip on, the VIP privileges list a measured row a level: the second
            // starts below the first, where the first ends.
            TestGame.Click(TestGame.WaitFor("RechargePopup(Clone)/Canvas/CheckBtn"));
            // Row 1 belongs to VIP level 1, whose description reads VIP1.
            Shows(Item("RechargePopup(Clone)/VipPrivilegeCanvas/ScrollView/ListContent", 1), "From/InfoLabel", "VIP1");
            Transform first = Item("RechargePopup(Clone)/VipPrivilegeCanvas/ScrollView/ListContent", 0), second = Item("RechargePopup(Clone)/VipPrivilegeCanvas/ScrollView/ListContent", 1);
            // Each row's height is measured before the next is placed. With the first row at the
            // top, the second sits at minus the first's height.
            TestGame.RunUntil(() => second.localPosition.y == -first.GetComponent<UIWidget>().height);
            Assert.True(second.localPosition.y < first.localPosition.y);
            Assert.Equal(-first.GetComponent<UIWidget>().height, second.localPosition.y);
        }, vip: true);
    }


    [Fact]
    public void SevenDayShowsTheDaysGiftsClaimsOneAndSwitchesTabs()
    {
        // 32-9 marks day 1's red points, and 32-7 lists login gift 1 finished and 2 not. The 32-7
        // reply type 1 matches the award tab's request.
        string replies = "\"32-9\": { " + Ok + ", \"info\": [ { \"day\": 1, \"red\": [1] } ] }, \"32-8\": " + Done() + ", "
            + "\"32-7\": { " + Ok + ", \"info\": [ { \"id\": 1, \"num\": 0, \"finish\": 1 }, { \"id\": 2, \"num\": 0, \"finish\": 0 } ], \"remainTime\": 3600, \"days\": 1, \"type\": 1 }";
        // XmlSeven's misstion_name field is spelled as the screen reads it. Two login gift days
        // give the award list two rows.
        string[] tables = { "XmlLoginGift", "<data day_id=\"1\" up_rewards=\"1,1001,1\" total_recharge=\"0\" /><data day_id=\"2\" up_rewards=\"1,1002,1\" total_recharge=\"0\" />",
            "XmlSeven", "<data day=\"1\" misstion_name=\"Dungeon,Arena\" />", "XmlItemDirect", Directs };
        Play(replies, tables, server =>
        {
            Open(More + "SevenDay");
            Assert.True(Tab(City + "SevenDay/Tab/TabAward").value);
            // The award tab asks with type 1 for the current day.
            Sent(server, "32-7", "{\"type\":1,\"day\":1}");
            // The login gifts come in reverse order: the first day's is last.
            string list = City + "SevenDay/Canvas/ScrollView";
            Shows(Item(list, 1), "Label", "[00ff00]今日登入贈送");
            // Row 1 is day 1's gift, whose finish 1 enables its button; row 0 is day 2, still
            // locked.
            TestGame.RunUntil(() => Item(list, 1).Find("BtnReward").GetComponent<UIButton>().isEnabled);
            Assert.False(Item(list, 0).Find("BtnReward").GetComponent<UIButton>().isEnabled);
            Click(Item(list, 1), "BtnReward");
            // The claim repeats the tab's type and day with the gift's id.
            Sent(server, "32-8", "{\"id\":1,\"type\":1,\"day\":1}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");

            TestGame.Click(TestGame.WaitFor(City + "SevenDay/Tab/TabDay1"));
            // A day tab asks with type 2 for the same day.
            Sent(server, "32-7", "{\"type\":2,\"day\":1}");
            Assert.False(Tab(City + "SevenDay/Tab/TabAward").value);
        });
    }


    [Fact]
    public void LuxuryDrawDrawsInTheChosenTier()
    {
        // Tier 1 costs 20 of item 99902 and lists two rewards. Tier 2 costs 60 and lists one.
        string tiers = "\"item\": [ { \"type\": 1, \"point\": 10, \"consume\": { \"bid\": 9, \"id\": 99902, \"num\": 20 }, \"list\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 }, { \"bid\": 1, \"id\": 1002, \"num\": 1 } ] }, "
            + "{ \"type\": 2, \"point\": 30, \"consume\": { \"bid\": 9, \"id\": 99902, \"num\": 60 }, \"list\": [ { \"bid\": 1, \"id\": 1002, \"num\": 2 } ] } ]";
        // The tier fields come beside the score and level counters. The draw reply returns one
        // item 1001.
        PlayActivities(new int[] { 22 }, "\"24-15\": { " + Ok + ", " + tiers + ", \"scoreCur\": 10, \"scoreMax\": 100, \"levelFirCur\": 1, \"levelFirMax\": 5, \"levelTwoMax\": 5, \"item_reward\": [], \"remainingTime\": 7200 }, \"24-16\": { " + Ok + ", \"item\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 } ] }",
            new string[] { "XmlItemDirect", Directs }, server =>
        {
            string canvas = City + "MoreActivity/LuxuryDraw/Canvas/";
            Assert.True(Tab(canvas + "Tab/TabFir").value);
            // The first tab is selected, so the draw button shows tier 1's cost of 20.
            TestGame.Shows(canvas + "Bg/BtnDraw/Sprite/Icon/Label", "20");
            // Tier 1's list of two rewards fills two grid cells.
            Assert.Equal(2, Item(canvas + "Bg/Grid", 1).parent.childCount);
            TestGame.Click(TestGame.WaitFor(canvas + "Bg/BtnDraw"));
            // A single draw in tier 1 is ltype 1 with ten 0.
            Sent(server, "24-16", "{\"ltype\":1,\"activity_id\":22,\"ten\":0}");

            TestGame.Click(TestGame.WaitFor(canvas + "Tab/TabTwo"));
            Assert.False(Tab(canvas + "Tab/TabFir").value);
            // The second tier draws ten at a time, from its own button.
            TestGame.Shows(canvas + "Bottom/Sprite/Label", "今日次數：5");
            // Switching to tier two removes the single-draw button rather than only hiding it.
            Assert.Null(TestGame.Find(canvas + "Bg/BtnDraw"));
        });
    }

    [Fact]
    public void ShareBlissClaimsTheRewardOfAReachedShareCount()
    {
        // Share 1 has reached its goal and share 2 has not. 24-26 returns the claimed reward.
        PlayActivities(new int[] { 25 }, "\"24-25\": { " + Ok + ", \"listInfo\": [ { \"sid\": 1, \"hget\": 1, \"cur_num\": 5 }, { \"sid\": 2, \"hget\": 0, \"cur_num\": 1 } ] }, "
            + "\"24-26\": { " + Ok + ", \"rewardinfo\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 } ] }",
            new string[] { "XmlShare", "<data id=\"1\" reach_desc=\"Share once\" reach_rewards=\"1,1001,1\" reach_guys=\"5\" /><data id=\"2\" reach_desc=\"Share five\" reach_rewards=\"1,1002,1\" reach_guys=\"10\" />", "XmlItemDirect", Directs }, server =>
        {
            string list = City + "MoreActivity/ShareBliss/Reward/ScrollView/ListContent";
            // Row 1 is share 2: cur_num 1 against reach_guys 10 shows in red.
            Shows(Item(list, 1), "Progress", "[FF0000]1/10[-]");
            // The indexed name in the path picks the second renderer of that name. It has no Get
            // button while short of its goal.
            Assert.Null(TestGame.Find(list + "/ShareBlissRewardItemRenderer(Clone)[1]/Get"));
            // Row 0 reaches 5 of 5 and shows in green.
            Shows(Item(list, 0), "Progress", "[00FF00]5/5[-]");
            Click(Item(list, 0), "Get");
            Sent(server, "24-26", "{\"sid\":1}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
        });
    }


    [Fact]
    public void LevelGiftClaimsTheGiftOfAReachedLevel()
    {
        // Flag 2: claimable, 3: level not reached.
        string gifts = "{ \"flag\": 2, \"level\": 3, \"award\": [ { \"bid\": 1, \"id\": 1001, \"num\": 2 } ] }, { \"flag\": 3, \"level\": 10, \"award\": [ { \"bid\": 1, \"id\": 1002, \"num\": 1 } ] }";
        // The gifts are levels 3 and 10, with the flag meanings noted above. 24-10 is the claim's
        // reply.
        Play("\"24-9\": { " + Ok + ", \"levelAwardList\": [ " + gifts + " ] }, \"24-10\": " + Done(), new string[] { "XmlItemDirect", Directs }, server =>
        {
            Open(More + "LevelGift");
            string list = City + "LevelGift/Popup/ScrollView";
            Shows(Item(list, 1), "Tittle/TittleLabel", "達到10級可領取");
            Assert.False(Item(list, 1).Find("BtnReward").GetComponent<UIButton>().isEnabled);
            // Waits for the claimable row's button rather than asserting at once, because its
            // state is set after the row's label.
            TestGame.RunUntil(() => Item(list, 0).Find("BtnReward").GetComponent<UIButton>().isEnabled);
            Click(Item(list, 0), "BtnReward");
            Sent(server, "24-10", "{\"level\":3}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
            // Once claimed, the row's button label changes on the client.
            Shows(Item(list, 0), "BtnReward", "已領取");
        });
    }


    [Fact]
    public void RewardCenterClaimsOneRewardThenAllTheRest()
    {
        // Two rewards with tids 7 and 8. 10-2 claims one by tid and 10-3 claims everything left.
        string awards = "{ \"tid\": 7, \"title\": \"Arena\", \"content\": \"Rank 3\", \"mtime\": 0, \"rewarddata\": [ { \"bid\": 1, \"id\": 1001, \"num\": 2 } ] }, "
            + "{ \"tid\": 8, \"title\": \"Boss\", \"content\": \"Last hit\", \"mtime\": 0, \"rewarddata\": [ { \"bid\": 1, \"id\": 1002, \"num\": 1 } ] }";
        // The City shows the reward centre's button while the player has rewards.
        Play(Player("ext_icon[9]", 2) + ", \"10-1\": { " + Ok + ", \"awardList\": [ " + awards + " ] }, \"10-2\": " + Done() + ", \"10-3\": " + Done(), new string[] { "XmlItemDirect", Directs }, server =>
        {
            // The button exists only because ext_icon element 9 is set to 2 in the player reply
            // above.
            Open(More + "RewardCenter");
            string list = City + "RewardCenter/Center/ScrollView/ListContent";
            // Waiting for row 1's title makes sure both rewards are listed before row 0 is
            // claimed.
            Shows(Item(list, 1), "Title/Label", "Boss");
            Click(Item(list, 0), "Button");
            Sent(server, "10-2", "{\"tid\":7}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");

            TestGame.Click(TestGame.WaitFor(City + "RewardCenter/Center/GetAll"));
            Sent(server, "10-3", "{}");
            // Claiming all shows a fixed success text in a plain Alert, not a reward popup.
            TestGame.Shows("Alert(Clone)/uiText", "領取成功\n獎勵已經發放到背包中");
        });
    }


    [Fact]
    public void OnlineRewardClaimsTheReadyRewardAndWaitsForTheNext()
    {
        // The award builder fixes two rewards and varies action, id and reward_cd. A ready reward
        // uses action 1 and cd 0; the last one uses action 0, id 2 and cd 600.
        Func<int, int, int, string> award = (action, id, cd) => "{ " + Ok + ", \"awardList\": { \"action\": " + action + ", \"id\": " + id + ", \"reward_cd\": " + cd
            + ", \"online_award\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 }, { \"bid\": 1, \"id\": 1002, \"num\": 2 } ] } }";
        // The City asks once as it starts, the screen once as it opens and again after the claim.
        Play("\"23-1\": [ " + award(1, 1, 0) + ", " + award(1, 1, 0) + ", " + award(0, 2, 600) + " ], \"23-2\": " + Done(), new string[] { "XmlItemDirect", Directs }, server =>
        {
            // OnlineReward is opened from the top bar's sub-navigation.
            Open("AnchorTop/SubNavigations/OnlineReward");
            string canvas = City + "OnlineReward/Canvas/";
            // The award's two rewards fill two rows.
            Assert.Equal(2, Item(canvas + "RewardPanel/RewardList", 1).parent.childCount);
            TestGame.RunUntil(() => TestGame.Find(canvas + "BtnReward").GetComponent<UIButton>().isEnabled);
            TestGame.Click(TestGame.WaitFor(canvas + "BtnReward"));
            // The claim names the ready award's id, 1.
            Sent(server, "23-2", "{\"id\":1}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
            // The next reward is not ready yet.
            TestGame.RunUntil(() => !TestGame.Find(canvas + "BtnReward").GetComponent<UIButton>().isEnabled);
            Assert.False(TestGame.Find(canvas + "BtnReward").GetComponent<UIButton>().isEnabled);
        });
    }


    [Fact]
    public void ServiceGiftClaimsTheLoginDaysGiftAndShowsTheLuxuryGifts()
    {
        // The day builder takes the day number, a flag and a type string; the day number also sets
        // the reward count. The 24-5 list carries day 1 with flag 2 and day 2 with flag 3, both
        // type 1.
        Func<int, int, string, string> day = (n, flag, type) => "{ \"day\": " + n + ", \"flag\": " + flag + ", \"type\": " + type + ", \"award\": [ { \"bid\": 1, \"id\": 1001, \"num\": " + n + " } ] }";
        // 24-27 is the luxury list, holding day 1 with flag 3 and type 2.
        Play("\"24-5\": { " + Ok + ", \"dayAwardList\": [ " + day(1, 2, "1") + ", " + day(2, 3, "1") + " ] }, \"24-6\": " + Done() + ", \"24-27\": { " + Ok + ", \"dayAwardList\": [ " + day(1, 3, "2") + " ] }",
            new string[] { "XmlItemDirect", Directs }, server =>
        {
            Open(More + "ServiceGift");
            string popup = City + "ServiceGift/LevelGiftModule(Clone)/Popup/";
            // Each row holds the level gift's row it builds as it starts.
            string row = popup + "ScrollView/ListContent/ServiceGiftItemRenderer(Clone)[{0}]/LevleGiftItemRenderer(Clone)/BtnReward";
            // Index 1 is day 2, whose flag 3 shows as unmet.
            TestGame.Shows(string.Format(row, 1), "未達成");
            // Index 0 is day 1, whose flag 2 shows as claimable.
            TestGame.Shows(string.Format(row, 0), "領取");
            TestGame.Click(TestGame.WaitFor(string.Format(row, 0)));
            // The claim carries only the day.
            Sent(server, "24-6", "{\"day\":1}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");

            // The chosen gift list's button is the one turned off.
            TestGame.Click(TestGame.WaitFor(popup + "BtnSpecial"));
            // Waits for the other list's button to come back on. Only then is the chosen one's
            // state settled.
            TestGame.RunUntil(() => TestGame.Find(popup + "BtnNormal").GetComponent<UIButton>().isEnabled);
            Assert.False(TestGame.Find(popup + "BtnSpecial").GetComponent<UIButton>().isEnabled);
        });
    }


    [Fact]
    public void CommonActivityShowsItsGoalsAndTheProgressOfEach()
    {
        // Both goals are type 1. The first needs 3 with progress 3 and rget 1; the second needs 10
        // with progress 4.
        string goals = "{ \"chtype\": 1, \"neednum\": 3, \"cpro\": 3, \"rget\": 1, \"list\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 } ] }, "
            + "{ \"chtype\": 1, \"neednum\": 10, \"cpro\": 4, \"rget\": 0, \"list\": [ { \"bid\": 1, \"id\": 1002, \"num\": 1 } ] }";
        // The activity's title and description come from the 24-29 reply. The mission text is
        // split around its comma.
        PlayActivities(new int[] { 26 }, "\"24-29\": { " + Ok + ", \"aname\": \"Feast\", \"desc\": \"Win battles\", \"remainingTime\": 7200, \"list\": [ " + goals + " ] }",
            new string[] { "XmlFuliNew", "<data id=\"1\" mission_title=\"W\" mission_target=\"Win ,battles\" />", "XmlItemDirect", Directs }, server =>
        {
            Sent(server, "24-29", "{\"activity_id\":26}");
            TestGame.Shows(City + "MoreActivity/CommonActivity/Tittle", "Feast");
            string list = City + "MoreActivity/CommonActivity/ScrollView";
            // The goal's neednum is placed between "Win " and "battles". Unmet progress 4/10 is
            // appended in red.
            TestGame.Shows(list + "/CommonActivityItemRenderer(Clone)[1]/Label", "[00ff00]Win 10battles[ff0000](4/10)");
            // A met goal shows 3/3 with no red colour code.
            TestGame.Shows(list + "/CommonActivityItemRenderer(Clone)[0]/Label", "[00ff00]Win 3battles(3/3)");
        });
    }


    [Fact]
    public void BoxPresentsShowsTheBoxesLeftToTheNextGift()
    {
        // count 3 toward next_count 5, with two rewards waiting at the next gift.
        PlayActivities(new int[] { 16 }, "\"24-20\": { " + Ok + ", \"aname\": \"Boxes\", \"time_str\": \"1-7\", \"desc\": \"Open boxes\", \"count\": 3, \"next_count\": 5, "
            + "\"can_get_reward\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 }, { \"bid\": 1, \"id\": 1002, \"num\": 1 } ] }", new string[] { "XmlItemDirect", Directs }, server =>
        {
            Sent(server, "24-20", "{}");
            string box = City + "MoreActivity/BoxPresents/";
            // The progress shows count in red and next_count in green.
            TestGame.Shows(box + "ActivityProgress/ProgressLabel", "[FF0000]3[-][00FF00]/5[-]");
            // The boxes left are next_count minus count: 5 − 3 = 2.
            TestGame.Shows(box + "ActivityReward/Reward/RewardConditions", "[000000]再開啟[-][00ff00]2[-][000000]個寶箱後即可獲得[-]");
            Assert.Equal(2, Item(box + "ActivityReward/Reward/ScrollPanel", 1).parent.childCount);
        });
    }


    [Fact]
    public void WelfareActivityShowsTheChosenWelfare()
    {
        // The welfare builder varies only the name. The 24-17 array answers the first and second
        // requests in order.
        Func<string, string> welfare = name => "{ " + Ok + ", \"aname\": \"" + name + "\", \"desc\": \"All day\", \"remainingTime\": 7200 }";
        PlayActivities(new int[] { 10, 11 }, "\"24-17\": [ " + welfare("Double EXP") + ", " + welfare("Half price") + " ]", new string[0], server =>
        {
            // A welfare request names its activity as active_id, not activity_id.
            Sent(server, "24-17", "{\"active_id\":10}");
            TestGame.Shows(City + "MoreActivity/WelfareActivity/Center/Title", "Double EXP");
            ClickActivity(1);
            Sent(server, "24-17", "{\"active_id\":11}");
            TestGame.Shows(City + "MoreActivity/WelfareActivity/Center/Title", "Half price");
        });
    }


    [Fact]
    public void ActiveNumSendsTheGiftCodeAndShowsTheServersAnswer()
    {
        // The code reply fails with result 0. Its msg is the only text the screen shows.
        Play("\"25-11\": { \"status\": 0, \"result\": 0, \"msg\": \"Code already used\" }", new string[0], server =>
        {
            // As SettingController's exchange button opens it.
            Show("ActiveNum");
            // Types a code into the popup's input before sending it.
            TestGame.Type(TestGame.WaitFor(City + "ActiveNum/Popup/Input"), "GIFT2016");
            TestGame.Click(TestGame.WaitFor(City + "ActiveNum/Popup/Btn"));
            // The typed code is sent as activeNum.
            Sent(server, "25-11", "{\"activeNum\":\"GIFT2016\"}");
            Alerted("Code already used");
        });
    }


    [Fact]
    public void BecomeStrongClaimsADoneDailyTask()
    {
        // Task 1 has num 2 and finish 1; task 2 is not done.
        string tasks = "\"list_task\": [ { \"id\": 1, \"num\": 2, \"finish\": 1 }, { \"id\": 2, \"num\": 0, \"finish\": 0 } ]";
        // 32-1 lists the daily tasks with score 10. 32-5 answers the achievement tab with an empty
        // list, and 32-2 succeeds.
        Play("\"32-1\": { " + Ok + ", " + tasks + ", \"list_score\": [], \"score\": 10 }, \"32-5\": { " + Ok + ", \"list_task\": [] }, \"32-2\": " + Done(),
            new string[] { "XmlEveryday", "<data id=\"1\" mission_info=\"Win twice\" mission_limit=\"2\" main_reward=\"10\" /><data id=\"2\" mission_info=\"Buy once\" mission_limit=\"1\" main_reward=\"5\" />" }, server =>
        {
            Open(More + "BecomeStrong");
            Assert.True(Tab(City + "BecomeStrong/Canvas/Top/TabEveryday").value);
            Sent(server, "32-1", "{}");
            string list = City + "BecomeStrong/Canvas/ScrollView/ListContent/DailyTasksItemRenderer(Clone)[{0}]/Center/";
            // Task 1's num over its mission_limit of 2 reads 2/2.
            TestGame.Shows(string.Format(list, 0) + "CompleteLabel", "[663300]進度:[-][000000]2/2[-]");
            // The done task badges its tab with the City's NumberFlag prefab.
            Assert.Single(TestGame.WaitFor(City + "BecomeStrong/Canvas/Top/TabEveryday/NumberFlag").GetComponents<UISprite>());
            TestGame.Click(TestGame.WaitFor(string.Format(list, 0) + "ReceiveBtn"));
            // The claim names the task's id.
            Sent(server, "32-2", "{\"task_id\":1}");

            TestGame.Click(TestGame.WaitFor(City + "BecomeStrong/Canvas/Top/TabAchievement"));
            Assert.False(Tab(City + "BecomeStrong/Canvas/Top/TabEveryday").value);
        });
    }


    [Fact]
    public void BecomeStrongsAchievementShowsItsProgressTowardItsThreshold()
    {
        // The daily list is empty. The achievement reply has task 1 at num 3, unfinished.
        Play("\"32-1\": { " + Ok + ", \"list_task\": [], \"list_score\": [], \"score\": 0 }, \"32-5\": { " + Ok + ", \"list_task\": [ { \"id\": 1, \"num\": 3, \"finish\": 0 } ] }",
            new string[] { "XmlAchievement", "<data id=\"1\" title=\"Wins\" achievement_info=\"Win N fights\" achievement_limit=\"10|50\" level_limit=\"1\" module_name=\"Arena\" reward=\"6,1001,1|6,1001,2\" />" }, server =>
        {
            Open(More + "BecomeStrong");
            TestGame.Click(TestGame.WaitFor(City + "BecomeStrong/Canvas/Top/TabAchievement"));
            // achievement_limit "10|50" holds two thresholds, and progress is measured against the
            // first, giving 3/10.
            TestGame.Shows(City + "BecomeStrong/Canvas/ScrollView/ListContent/AchievementItemRenderer(Clone)/Center/CompleteLabel", "[663300]進度:[-][000000]3/10[-]");
        });
    }


    [Fact]
    public void FestivalActivityAsksForEachTabsListAndItsTabsExcludeEachOther()
    {
        // 24-34 gives day 1's red points. The 24-32 reply is reused for each tab's request.
        Play("\"24-34\": { " + Ok + ", \"info\": [ { \"day\": 1, \"red\": [1] } ] }, "
            + "\"24-32\": { " + Ok + ", \"info\": [], \"remainTime\": 3600, \"days\": 1, \"type\": 1, \"templeId\": \"\", \"rewardId\": 12093 }",
            new string[] { "XmlSevenA", "<data day=\"1\" misstion_name=\"Dungeon,Arena\" />", "XmlItemDirect", Directs }, server =>
        {
            Open(More + "FestivalActivity");
            // Like SevenDay, the award tab asks with type 1, but with this screen's own command.
            Sent(server, "24-32", "{\"type\":1,\"day\":1}");
            string tab = City + "FestivalActivity/Tab/";
            // It opens on its award tab.
            Assert.True(Tab(tab + "TabAward").value);
            // The day tab's label is the first name in XmlSevenA's misstion_name list.
            TestGame.Shows(tab + "TabDay1/LabelNormal", "Dungeon");
            TestGame.Click(TestGame.WaitFor(tab + "TabDay1"));
            // This screen's day tab asks with type 3, where SevenDay's uses type 2.
            Sent(server, "24-32", "{\"type\":3,\"day\":1}");
            TestGame.Click(TestGame.WaitFor(tab + "TabHalf"));
            Assert.False(Tab(tab + "TabDay1").value);
            Assert.True(Tab(tab + "TabHalf").value);
        });
    }


    [Fact]
    public void BoxActivityOpensTheFreeBoxAndOffersTheOthersForSale()
    {
        // The box builder takes an id and a ctime, with no keys or boxes held. Box 3 has ctime 0
        // and the other two have 5.
        Func<int, int, string> box = (ctid, ctime) => "{ \"ctid\": " + ctid + ", \"ctime\": " + ctime + ", \"keynum\": 0, \"boxnum\": 0 }";
        // Item rows for the six box and key ids, each with an icon named i plus its id.
        string items = string.Concat(new int[] { 70001, 70002, 70003, 71001, 71002, 71003 }.Select(i => "<data id=\"" + i + "\" name=\"B" + i + "\" head_icon=\"i" + i + "\" quality=\"3\" />"));
        // Shop rows 1 to 6 each show one of the six ids, all at gold_cost 100.
        string shop = string.Concat(new int[] { 70001, 70002, 70003, 71001, 71002, 71003 }.Select((g, i) => "<data id=\"" + (i + 1) + "\" gold_cost=\"100\" goods_show=\"6," + g + "\" need_cost_change=\"0,0,0\" />"));
        PlayActivities(new int[] { 31 }, "\"22-8\": { " + Ok + ", \"dis\": \"\", \"time_str\": \"\", \"list\": [ " + box(1, 5) + ", " + box(2, 5) + ", " + box(3, 0) + " ] }, "
            + "\"3-13\": { " + Ok + ", \"list\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 } ] }",
            new string[] { "XmlItemDirect", Directs + items, "XmlItemShop", shop, "XmlShowBaoxiang", "<data id=\"1\" show=\"1,1001,1|1,1002,1\" />" }, server =>
        {
            string canvas = City + "MoreActivity/BoxActivity/Canvas/BoxActivityItemRenderer(Clone)[{0}]";
            // Renderer index 2 is box 3, the one with ctime 0. Its Item sprite becomes i70001 once
            // its data arrives.
            UISprite free = TestGame.WaitFor(string.Format(canvas, 2) + "/Item").GetComponent<UISprite>();
            TestGame.RunUntil(() => free.spriteName == "i70001");
            // No reward popup is present under the activity before any box is opened.
            Assert.Null(TestGame.Find(City + "MoreActivity/BoxActivity/RewardPopup"));
            TestGame.Click(TestGame.WaitFor(string.Format(canvas, 2)));
            // Opening the free box sends type 1 with is_free 3.
            Sent(server, "3-13", "{\"type\":1,\"is_free\":3}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");

            // Index 0 is box 1, which has a ctime, so clicking it offers the box for sale instead
            // of opening it.
            TestGame.Click(TestGame.WaitFor(string.Format(canvas, 0)));
            TestGame.WaitFor(City + "MoreActivity/BoxActivity/BoxActivityBuyCanvas");
        });
    }

    #endregion

    #region Social

    /// <summary>
    /// Alice's mail (ctype 0) is stamped with the current time and Bob's (ctype 1) with 0. static
    /// readonly is needed because the timestamp is read when the class loads.
    /// </summary>
    private static readonly string MailWorld = "\"12-1\": { " + Ok + ", \"mailInfoVO\": [ "
        + "{ \"id\": 1, \"src_name\": \"Alice\", \"mtitle\": \"Hello\", \"text\": \"Hi there\", \"status\": 4, \"ctype\": 0, \"mtime\": " + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + " }, "
        + "{ \"id\": 2, \"src_name\": \"Bob\", \"mtitle\": \"Friend request\", \"text\": \"Be my friend\", \"status\": 4, \"ctype\": 1, \"mtime\": 0 } ] }, "
        + "\"12-2\": " + Done() + ", \"12-3\": " + Done("Sent");

    [Fact]
    public void MailListsTheMailAndRepliesToAFriend()
    {
        Play(MailWorld, new string[0], server =>
        {
            // Mail is opened from the bottom sub-navigation, not the More buttons.
            Open("AnchorBottom/SubNavigations/Mail");
            // The list request asks for mtype 3 and page 1 on opening.
            Sent(server, "12-1", "{\"mtype\":3,\"page_id\":1}");
            Assert.True(Tab(City + "Mail/Menu/TabAll").value);
            Assert.Null(TestGame.Find(City + "Mail/ReplyWin"));
            // Row 1 is Bob's friend request. Its top button carries the accept label.
            Shows(Item(City + "Mail/ScrollView/ListContent", 1), "MailType/TopBtn/Label", "同意");
            Shows(Item(City + "Mail/ScrollView/ListContent", 1), "MailType/InfoLabel", "Be my friend");
            // Row 0 is Alice's ordinary mail. Its centre button opens a reply.
            Shows(Item(City + "Mail/ScrollView/ListContent", 0), "MailType/CenterBtn/Label", "回覆");

            Click(Item(City + "Mail/ScrollView/ListContent", 0), "MailType/CenterBtn");
            TestGame.Type(TestGame.WaitFor(City + "Mail/ReplyWin/Input"), "hello");
            TestGame.Click(TestGame.WaitFor(City + "Mail/ReplyWin/SendBtn"));
            // The reply is addressed by sender name, with a fixed title and the typed content.
            Sent(server, "12-3", "{\"name\":\"Alice\",\"title\":\"好友留言\",\"content\":\"hello\"}");
            Alerted("Sent");
            TestGame.Click(TestGame.WaitFor(City + "Mail/Menu/TabFight"));
            Assert.False(Tab(City + "Mail/Menu/TabAll").value);
        });
    }

    [Fact]
    public void MailsFamilyTabShowsAnAcceptedInviteAsAccepted()
    {
        string invite = "{ \"id\": 3, \"src_name\": \"Clan\", \"mtitle\": \"Family invite\", \"text\": \"Join us\", \"status\": 5, \"ctype\": 1, \"mtime\": 0 } ] }";
        // Replaces the end of Bob's entry, the only one with "mtime": 0, to splice Clan's invite
        // in as the third mail. status 5 and ctype 1 mark it.
        Play(MailWorld.Replace("\"mtime\": 0 } ] }", "\"mtime\": 0 }, " + invite) + ", \"9-25\": " + Done("Joined"), new string[0], server =>
        {
            Open("AnchorBottom/SubNavigations/Mail");
            // Waits on the full list first, where the invite is the third row.
            Shows(Item(City + "Mail/ScrollView/ListContent", 2), "MailType/InfoLabel", "Join us");
            TestGame.Click(TestGame.WaitFor(City + "Mail/Menu/TabFamily"));
            Transform row = Item(City + "Mail/ScrollView/ListContent", 0);
            Shows(row, "MailType/InfoLabel", "Join us");
            Click(row, "MailType/TopBtn");
            // Accepting sends the mail's tid 3 with agree 3.
            Sent(server, "9-25", "{\"tid\":3,\"agree\":3}");
            Alerted("Joined");
            // The row's centre label switches to the accepted text once the reply succeeds.
            Shows(row, "MailType/CenterBtn/Label", "已同意");
        });
    }

    [Fact]
    public void MailsEmptyReplyIsRefusedWithTheGamesMessage()
    {
        Play(MailWorld, new string[0], server =>
        {
            Open("AnchorBottom/SubNavigations/Mail");
            Shows(Item(City + "Mail/ScrollView/ListContent", 0), "MailType/CenterBtn/Label", "回覆");
            Click(Item(City + "Mail/ScrollView/ListContent", 0), "MailType/CenterBtn");
            TestGame.Click(TestGame.WaitFor(City + "Mail/ReplyWin/SendBtn"));
            // The empty-reply refusal appears in the plain Alert popup.
            TestGame.Shows("Alert(Clone)/uiText", "請填寫回復內容！！");
            // The client stops the empty reply, so no 12-3 is logged.
            Assert.False(Received(server, "12-3"));
        });
    }

    [Fact]
    public void MailOpensOnTheSampleWorldsRepliesWithNoEmptyAlert()
    {
        // No replies of its own: the screen runs on the sample world's mail.
        Play("", new string[0], server =>
        {
            Open("AnchorBottom/SubNavigations/Mail");
            Shows(Item(City + "Mail/ScrollView/ListContent", 0), "MailType/InfoLabel", "Welcome to the City.");
            // Opening mail also sends 12-2 with an empty body.
            Sent(server, "12-2", "{}");
            // The open notice's reply carries its result at the root, as MailModel reads it.
            TestGame.RunUntil(() => TestGame.Find("LabelAlert(Clone)") != null, 1f);
            Assert.Null(TestGame.Find("LabelAlert(Clone)"));
        });
    }

    /// <summary>
    /// Two friends, Alice online and Bob offline. 13-4 gives two recommended players.
    /// </summary>
    private const string FriendWorld = "\"13-1\": { " + Ok + ", \"listvo\": [ "
        + "{ \"user_id\": 20001, \"nickname\": \"Alice\", \"level\": 12, \"btscore\": 3400, \"status\": 1, \"onls\": 1 }, "
        + "{ \"user_id\": 20002, \"nickname\": \"Bob\", \"level\": 9, \"btscore\": 2100, \"status\": 1, \"onls\": 0 } ] }, "
        + "\"13-4\": { " + Ok + ", \"listvo\": [ { \"user_id\": 20003, \"nickname\": \"Carol\", \"level\": 7 }, { \"user_id\": 20004, \"nickname\": \"Dan\", \"level\": 8 } ] }";

    [Fact]
    public void FriendListsTheFriendsAndGivesStamina()
    {
        Play(FriendWorld + ", \"13-2\": " + Done("Stamina sent"), new string[0], server =>
        {
            Open(More + "Friend");
            // The friend list is asked for page 1 on opening.
            Sent(server, "13-1", "{\"page_id\":1}");
            // The count is the two listed friends against a cap of 100.
            TestGame.Shows(City + "Friend/MyFriendCanvas/HasFriendLabel", "[EEAD0E]當前好友：[-][ffff00]2/100[-]");
            Shows(Item(City + "Friend/ScrollView/ListContent", 1), "FriendType/InfoCanvs/Name", "Bob");
            // Neither sub-canvas is created before it is asked for.
            Assert.Null(TestGame.Find(City + "Friend/FriendsCanvas"));
            Assert.Null(TestGame.Find(City + "Friend/InterfloCanvas"));

            Click(Item(City + "Friend/ScrollView/ListContent", 0), "FriendType/GiveStaminaBtn");
            // Giving stamina sends the friend's user_id.
            Sent(server, "13-2", "{\"send_uid\":20001}");
            Alerted("Stamina sent");
        });
    }

    [Fact]
    public void FriendSearchWithoutANameIsRefusedAndTheTabsExcludeEachOther()
    {
        Play(FriendWorld, new string[0], server =>
        {
            Open(More + "Friend");
            Sent(server, "13-1", "{\"page_id\":1}");
            // Switching to Recommend asks 13-4 with an empty body.
            TestGame.Click(TestGame.WaitFor(City + "Friend/Menu/TabRecommend"));
            Sent(server, "13-4", "{}");
            Assert.False(Tab(City + "Friend/Menu/TabMyFriend").value);
            // Search with an empty input must be refused on the client.
            TestGame.Click(TestGame.WaitFor(City + "Friend/RecommendCanvas/SearchBtn"));
            Alerted("請輸入搜尋的名字");
            // 13-5 would be the search request; it must not have gone out.
            Assert.False(Received(server, "13-5"));
        });
    }


    [Fact]
    public void ChartShowsTheCollectionOfEachTab()
    {
        // Two heroes with major_type 7, one item of major_type 1 and one of major_type 3.
        string drops = "<data id=\"1\" name=\"A\" major_type=\"7\" race=\"1\" /><data id=\"2\" name=\"B\" major_type=\"7\" race=\"1\" />"
            + "<data id=\"3\" name=\"C\" major_type=\"1\" minor_type=\"1\" /><data id=\"4\" name=\"D\" major_type=\"3\" minor_type=\"5\" />";
        // One hero and one treasure are collected. itemdata is empty, so the equipment counter
        // reads 0 of its 1 row.
        Play("\"34-1\": { " + Ok + ", \"herodata\": [ [1, 1] ], \"itemdata\": [], \"treasuredata\": [ [4, 1] ] }", new string[] { "XmlDropSearch", drops }, server =>
        {
            Open(More + "Chart");
            Sent(server, "34-1", "{}");
            Assert.True(Tab(City + "Chart/Border/Tab/TabHero").value);
            // The hero tab counts 1 collected of 2 hero rows.
            TestGame.Shows(City + "Chart/Canvas/LabelNum", "完成度1/2");
            // Both hero rows are listed, collected or not.
            Assert.Equal(2, Item(City + "Chart/Canvas/HeroPanel/Grid", 1).parent.childCount);
            TestGame.Shows(City + "Chart/Canvas/Minor/ProgressBgEquip/Label", "0/1");
            Assert.Null(TestGame.Find(City + "Chart/ChartTreasureTip"));

            TestGame.Click(TestGame.WaitFor(City + "Chart/Border/Tab/TabTreasure"));
            Assert.False(Tab(City + "Chart/Border/Tab/TabHero").value);
            // The treasure tab counts its single row, which is collected.
            TestGame.Shows(City + "Chart/Canvas/LabelNum", "完成度1/1");
        });
    }

    [Fact]
    public void ChartWithoutEquipmentStillCountsItsTreasures()
    {
        // No equipment row: its counter reads 0/0, and the treasure counter after it is still filled.
        string drops = "<data id=\"1\" name=\"A\" major_type=\"7\" race=\"1\" /><data id=\"4\" name=\"D\" major_type=\"3\" minor_type=\"5\" />";
        // The same reply as the test above, but the table now has only one hero row and one
        // treasure row.
        Play("\"34-1\": { " + Ok + ", \"herodata\": [ [1, 1] ], \"itemdata\": [], \"treasuredata\": [ [4, 1] ] }", new string[] { "XmlDropSearch", drops }, server =>
        {
            Open(More + "Chart");
            TestGame.Shows(City + "Chart/Canvas/Minor/ProgressBgEquip/Label", "0/0");
            TestGame.Shows(City + "Chart/Canvas/Minor/ProgressBgTreasure/Label", "1/1");
        });
    }

    /// <summary>
    /// Two notices. Only "Update" has is_new "1"; seri_id orders them 1 and 2.
    /// </summary>
    private const string Boards = "\"29-1\": { " + Ok + ", \"listVO\": [ "
        + "{ \"title\": \"Update\", \"content\": \"New heroes\", \"time_str\": \"1-7\", \"enter_str\": \"\", \"scope_str\": \"\", \"rule_str\": \"\", \"is_new\": \"1\", \"detail_str\": [], \"seri_id\": 1, \"reward\": \"\" }, "
        + "{ \"title\": \"Event\", \"content\": \"Double drops\", \"time_str\": \"2-9\", \"enter_str\": \"\", \"scope_str\": \"\", \"rule_str\": \"\", \"is_new\": \"0\", \"detail_str\": [], \"seri_id\": 2, \"reward\": \"\" } ] }";

    [Fact]
    public void NewBulletinBoardOpensOnEnteringTheCityAndShowsTheChosenNews()
    {
        // The City opens it for a player of level 5 or more.
        Play(Boards + ", " + Player("level", 5), new string[0], server =>
        {
            // Entering the City sends 29-1 by itself, with no click.
            Sent(server, "29-1", "{}");
            string popup = City + "NewBulletinBoard/Popup/";
            // The first notice's content shows before any title is chosen.
            TestGame.Shows(popup + "DescCanvas/Sprite/ScrollView/Outline/Desc/Label", "New heroes");
            // The first title is marked chosen once the list has started.
            TestGame.WaitFor(popup + "TittleCanvas/ScrollView/NewBuletinBoardTittleItemRenderer(Clone)/Select");
            // Clicking the second title swaps the description to its content.
            TestGame.Click(Item(popup + "TittleCanvas/ScrollView", 1).gameObject);
            TestGame.Shows(popup + "DescCanvas/Sprite/ScrollView/Outline/Desc/Label", "Double drops");
        });
    }

    [Fact]
    public void BulletinBoardListsTheNewsInItsScrollView()
    {
        // The sample player's level is left unchanged here, since this board is shown directly
        // rather than by the City.
        Play(Boards, new string[0], server =>
        {
            // No screen of the game opens it; it is shown as ModuleManager shows any module.
            Show("BulletinBoard");
            Sent(server, "29-1", "{}");
            // Titles are prefixed with a colour code, and the rows keep the reply's order.
            Shows(Item(City + "BulletinBoard/Panel/ListContent", 1), "From/Title", "[BD0007]Event");
            Assert.Equal("[BD0007]Update", Item(City + "BulletinBoard/Panel/ListContent", 0).Find("From/Title").GetComponent<UILabel>().text);
            // Its rows are measured: the second starts below the first, where the first ends.
            Transform first = Item(City + "BulletinBoard/Panel/ListContent", 0), second = Item(City + "BulletinBoard/Panel/ListContent", 1);
            // The rows are measured like the VIP privileges: the second row's y equals minus the
            // first's height.
            TestGame.RunUntil(() => second.localPosition.y == -first.GetComponent<UIWidget>().height);
            Assert.True(second.localPosition.y < first.localPosition.y);
            Assert.Equal(-first.GetComponent<UIWidget>().height, second.localPosition.y);
        });
    }

    [Fact]
    public void ReportReplaysTheBattleOfAKeyAndRefusesAnEmptyOne()
    {
        Play("", new string[0], server =>
        {
            // As SettingController opens it (its button shows in debug builds).
            Show("Report");
            // Confirming with an empty input is refused with an Alert.
            TestGame.Click(TestGame.WaitFor(City + "Report/Center/Confirm"));
            TestGame.Shows("Alert(Clone)/uiText", "請輸入戰報KEY!");
            TestGame.Type(TestGame.WaitFor(City + "Report/Center/Input"), "key42");
            TestGame.Click(TestGame.WaitFor(City + "Report/Center/Confirm"));
            // The typed key is sent as battle_key.
            Sent(server, "20-1", "{\"battle_key\":\"key42\"}");
        });
    }

    #endregion

    #region Activities

    [Fact]
    public void ActivityListsTheActivitiesAndOpensOne()
    {
        // Only the MatchMagical reply is given; the rest, including 39-1's answer, comes from the
        // sample world.
        Play("\"21-4\": { " + Ok + " }", new string[0], server =>
        {
            Open(Bottom + "Activity");
            // Opening the activity list sends 39-1 with activity 1.
            Sent(server, "39-1", "{\"activity\":1}");
            // Row 5 is the MatchMagical entry, identified by its sprite below.
            Transform match = Item(City + "Activity/ScrollView/ListContent", 5);
            TestGame.RunUntil(() => match.Find("Image").GetComponent<UISprite>().spriteName == "MatchMagical");
            TestGame.Click(match.Find("Image").gameObject);
            TestGame.WaitFor(City + "MatchMagical");
            // MatchMagical asks 21-4 with an empty body once it opens.
            Sent(server, "21-4", "{}");
        });
    }

    [Fact]
    public void ActivityKeepsLockedAndNotYetOpenActivitiesClosed()
    {
        // 39-1's ctime of 90000 keeps the diamond battle closed. The Copper condition needs level
        // 20 and supplies the refusal text.
        Play("\"39-1\": { " + Ok + ", \"ctime\": 90000 }", new string[] { "XmlOpenConditions", "<data id=\"Copper\" name=\"C\" open_point=\"20\" point_out=\"等級20開放\" />" }, server =>
        {
            Open(Bottom + "Activity");
            Transform diamond = Item(City + "Activity/ScrollView/ListContent", 1);
            // Row 1 is the diamond battle. The _D sprite suffix is what it shows while closed.
            TestGame.RunUntil(() => diamond.Find("Image").GetComponent<UISprite>().spriteName == "DiamondBattle_D");
            TestGame.Click(diamond.Find("Image").gameObject);
            // ctime 90000 is turned into a two-day wait message.
            Alerted("2天后開放");
            // Row 4 is locked by the Copper open condition, so clicking it shows that condition's
            // point_out text.
            TestGame.Click(Item(City + "Activity/ScrollView/ListContent", 4).Find("Image").gameObject);
            Alerted("等級20開放");
            // Neither click leaves the Activity module.
            Assert.Equal("Activity", ModuleManager.Current.name);
        });
    }

    #endregion

    #region Games

    [Fact]
    public void SnatchTreasureShowsTheFragmentsHeldAndAsksWhoHoldsAMissingOne()
    {
        // Each character of nums is one fragment's count. The item ids are treaid*10 plus its
        // 1-based position: frags(501, "101") gives 5011 ×1, 5012 ×0 and 5013 ×1.
        Func<int, string, string> frags = (id, nums) => "{ \"treaid\": " + id + ", \"tpye\": 1, \"frag\": [ "
            + string.Join(", ", nums.Select((n, i) => "{ \"etid\": " + (i + 1) + ", \"item_id\": " + (id * 10 + i + 1) + ", \"num\": " + n + " }")) + " ] }";
        // Names and icons for all six fragments of the two treasures.
        string fragments = string.Concat(new int[] { 5011, 5012, 5013, 5021, 5022, 5023 }.Select(i => "<data id=\"" + i + "\" name=\"F" + i + "\" head_icon=\"f" + i + "\" quality=\"4\" />"));
        // Red Hare (501) lacks fragment 5012, while Dilu (502) has all three. 16-2 returns no
        // holders and 16-6 succeeds.
        Play("\"16-1\": { " + Ok + ", \"times\": 0, \"num\": 5, \"fragment\": [ " + frags(501, "101") + ", " + frags(502, "112") + " ] }, \"16-2\": { " + Ok + ", \"userlist\": [] }, \"16-6\": " + Done(),
            new string[] { "XmlOpenConditions", "<data id=\"SnatchTreasure\" name=\"S\" open_point=\"1\" point_out=\"\" />",
                "XmlItemTreasure", "<data id=\"501\" name=\"Red Hare\" head_icon=\"t501\" quality=\"4\" minor_type=\"6\" /><data id=\"502\" name=\"Dilu\" head_icon=\"t502\" quality=\"3\" minor_type=\"6\" />",
                "XmlItemTreasureFragment", fragments }, server =>
        {
            // SnatchTreasure is reached through the Activity list's row whose sprite has that
            // name.
            Open(Bottom + "Activity", "SnatchTreasure");
            // The opening request asks for typeid 1 with no treasure chosen.
            Sent(server, "16-1", "{\"typeid\":1,\"treasureid\":0}");
            Assert.True(Tab(City + "SnatchTreasure/Treasure/Top/TabHorse").value);
            string hare = City + "SnatchTreasure/Treasure/TreasureBody/Grid/Body1/";
            // Red Hare's quality 4 colours its name.
            TestGame.Shows(hare + "treasureName", "[ff00ff]Red Hare[-]");
            Assert.Null(TestGame.Find(City + "SnatchTreasure/Treasure/PartInfo"));
            // A fragment held shows its count; a missing one asks who holds it.
            TestGame.Click(TestGame.WaitFor(hare + "frag0"));
            // Fragment 5011 is held, so its count of 1 shows in the part info.
            TestGame.Shows(City + "SnatchTreasure/Treasure/PartInfo/InfoArea/NowPartNumber", "當擁有數量: 1");
            TestGame.Click(TestGame.WaitFor(hare + "frag1"));
            // Fragment 5012 is held 0 times, so the client asks who holds it.
            Sent(server, "16-2", "{\"fragmentid\":5012}");
            Assert.Null(TestGame.Find(City + "SnatchTreasure/Treasure/PartInfo"));
            // The reply opens the list of those who hold it.
            TestGame.RunUntil(() => TestGame.Find(City + "SnatchTreasure/Enemy")?.GetComponents<SnatchTreasureEnemyListPopup>().Length == 1, 5f);
            Assert.Single(TestGame.Find(City + "SnatchTreasure/Enemy").GetComponents<SnatchTreasureEnemyListPopup>());

            // Dilu's three fragments are all held: its compose plays the effect, then shows the treasure made and frees the screen.
            TestGame.Click(TestGame.Find(City + "SnatchTreasure").GetComponentsInChildren<UISnatchTreasureHeadItemRenderer>().First(h => ((SnatchTreasureItemValue)h.Data).treaid == 502).gameObject);
            TestGame.Click(TestGame.WaitFor(City + "SnatchTreasure/Treasure/Bottom/Compose"));
            // Composing sends the treasure id with a count of 1.
            Sent(server, "16-6", "{\"treasureid\":502,\"num\":1}");
            TestGame.WaitFor(City + "SnatchTreasure/ComposeEffectPanel/Effect/EffectStart/Effect3");
            GameObject made = TestGame.WaitFor("TreasureUnionPopup(Clone)");
            // The made treasure's popup fills its labels after it appears, so the name is polled.
            TestGame.RunUntil(() => made.GetComponentsInChildren<UILabel>().Any(l => l.text.Contains("Dilu")));
            Assert.Contains(made.GetComponentsInChildren<UILabel>(), l => l.text.Contains("Dilu"));
            Assert.Null(TestGame.Find(City + "SnatchTreasure/ComposeEffectPanel"));
            Assert.Null(TestGame.Find(City + "SnatchTreasure/Overlay"));
        });
    }

    [Fact]
    public void DragonSmeltsTheIdleHeroesAndRefusesWhenNothingQualifies()
    {
        // Two idle heroes, htid 11 (Guan) and 12 (Zhang), both with is_on 8.
        string heroes = "\"2-1\": { " + Ok + ", \"max\": 50, \"herolist\": [ { \"htid\": 11, \"hero_id\": 2, \"hero_level\": 5, \"is_on\": 8 }, { \"htid\": 12, \"hero_id\": 3, \"hero_level\": 4, \"is_on\": 8 } ] }";
        // Both heroes are marked decompose_able. Zhang has quality 4.
        string xml = "<data id=\"1\" name=\"H\" head_icon=\"head_1\" quality=\"3\" /><data id=\"2\" name=\"Guan\" head_icon=\"head_2\" quality=\"3\" qualifications=\"10\" decompose_able=\"1\" />"
            + "<data id=\"3\" name=\"Zhang\" head_icon=\"head_3\" quality=\"4\" qualifications=\"11\" decompose_able=\"1\" />";
        // The recast reply costs 20 and returns item 1001 ×3 and 1002 ×1.
        string recast = "\"26-4\": { " + Ok + ", \"gold\": 20, \"reward_info\": [ { \"bid\": 6, \"id\": 1001, \"num\": 3 }, { \"bid\": 6, \"id\": 1002, \"num\": 1 } ] }";
        Play(heroes + ", \"26-3\": { " + Ok + ", \"reward_info\": [ { \"bid\": 1, \"id\": 1001, \"num\": 3 } ] }, " + recast, new string[] { "XmlHero", xml, "XmlItemDirect", Directs }, server =>
        {
            Open("AnchorBottom/SubNavigations/Dragon");
            string smelt = City + "Dragon/DragonSmelt/";
            Assert.True(Tab(City + "Dragon/Border/Tab/TabSmelt").value);
            // No equipment qualifies, so the equipment button only shows the refusal.
            TestGame.Click(TestGame.WaitFor(smelt + "Bottom/BtnEquip"));
            Alerted("目前沒有符合熔鍊條件的裝備");

            TestGame.Click(TestGame.WaitFor(smelt + "Bottom/BtnHero"));
            // The two idle heroes fill the first slots.
            TestGame.WaitFor(smelt + "Materials/Item2/GoodsItemRenderer(Clone)");
            // The third slot still shows its add marker, because only two heroes were added.
            Assert.NotNull(TestGame.Find(smelt + "Materials/Item3/Default/Add"));
            TestGame.Click(TestGame.WaitFor(smelt + "Materials/BtnSmelt"));
            // The smelt list joins the htids, each followed by a comma: "11,12,".
            Sent(server, "26-3", "{\"type\":1,\"smelt_list\":\"11,12,\"}");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");

            // The recast tab is selected after the smelt's reward popup, which stays open until
            // its Confirm.
            TestGame.Click(TestGame.WaitFor(City + "Dragon/Border/Tab/TabRecast"));
            Assert.False(Tab(City + "Dragon/Border/Tab/TabSmelt").value);
            // The recast's explain shows only on its button.
            GameObject button = TestGame.WaitFor(City + "Dragon/DragonRecast/Border/BtnExplain");
            Assert.Null(TestGame.Find(City + "Dragon/DragonRecast/Explain"));
            TestGame.Click(button);
            UILabel explain = TestGame.WaitFor(City + "Dragon/DragonRecast/Explain/Desc/LabelDesc").GetComponent<UILabel>();
            // The explanation text is filled after the panel is created, so its beginning is
            // polled.
            TestGame.RunUntil(() => explain.text.StartsWith("1.點選"));
            Assert.StartsWith("1.點選", explain.text);

            // The quality-4 hero is recast: its preview and its result list the rewards and the hero.
            TestGame.Click(TestGame.WaitFor("RewardPopup(Clone)/Popup/Confirm"));
            TestGame.Click(TestGame.WaitFor(City + "Dragon/DragonRecast/Materials/Item"));
            TestGame.Click(TestGame.WaitFor("DragonSelect(Clone)/ListPanel/ListContent/DragonHeroSellItemRenderer(Clone)/HeroSellItemRenderer(Clone)/CheckBox"));
            TestGame.Click(TestGame.WaitFor("DragonSelect(Clone)/Bottom/Bottom/BtnOK"));
            // Choosing Zhang asks for the recast's preview, with is_start 0.
            Sent(server, "26-4", "{\"type\":1,\"recastid\":12,\"is_start\":0}");
            // The preview's gold cost of 20 comes from the reply.
            TestGame.Shows(City + "Dragon/DragonRecast/Bottom/Money/LabelMoney", "20");
            TestGame.Click(TestGame.WaitFor(City + "Dragon/DragonRecast/Border/BtnPreview"));
            const string grid = "RewardPopup(Clone)/Popup/RewardInfo/RewardPanel/Grid/GoodsItemRenderer(Clone)";
            // The preview lists the two rewards first, then Zhang as the third cell.
            TestGame.Shows(grid + "[2]/Name", "Zhang");
            TestGame.Click(TestGame.WaitFor("RewardPopup(Clone)/Popup/Confirm"));
            TestGame.Click(TestGame.WaitFor(City + "Dragon/DragonRecast/Materials/BtnRecast"));
            // The recast itself repeats the request with is_start 1.
            Sent(server, "26-4", "{\"type\":1,\"recastid\":12,\"is_start\":1}");
            TestGame.Shows("RewardPopup(Clone)/Popup/Background/Title", "[ffd800]重鑄完成！成功回收如下資源：");
            // The second cell is item 1002, named Key in Directs.
            TestGame.Shows(grid + "[1]/Name", "Key");
        });
    }

    [Fact]
    public void WishingWishesShowsTheGoldWonAndStopsAtTheLastChance()
    {
        // One wish is left of two, and the top prize is 200. The 24-23 reply carries its gold
        // inside actionResult and raises curNum to the maximum.
        PlayActivities(new int[] { 9 }, "\"24-22\": { " + Ok + ", \"remainingTime\": 3600, \"curNum\": 1, \"maxNum\": 2, \"goldConsume\": 50, \"goldRestore\": 200, \"notice\": [ \"Ann won 100\", \"Bob won 80\" ] }, "
            + "\"24-23\": { \"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"You won 120\", \"gold\": 120 }, \"curNum\": 2, \"maxNum\": 2 }", new string[0], server =>
        {
            string wishing = City + "MoreActivity/Wishing/";
            // goldRestore sets the top prize shown on the machine.
            TestGame.Shows(wishing + "Machine/AwardDesc", "本輪最高可獲得200金判");
            TestGame.Click(TestGame.WaitFor(wishing + "ActivityDesc/ButtonWish"));
            // A wish sends only the activity id.
            Sent(server, "24-23", "{\"activity_id\":9}");
            // The gold columns roll, then the reward shows and the broadcast tells it.
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
            // The treasure effect under it plays to its end and hides.
            TestGame.RunUntil(() => TestGame.Find(wishing + "EffectPanel/Effect") == null);
            Assert.Null(TestGame.Find(wishing + "EffectPanel/Effect"));
            UILabel broadcast = TestGame.WaitFor(wishing + "Broadcast").GetComponent<UILabel>();
            // The broadcast takes the reply's msg, added after the roll.
            TestGame.RunUntil(() => broadcast.text.Contains("You won 120"));
            Assert.Contains("You won 120", broadcast.text);
            TestGame.Click(TestGame.WaitFor("RewardPopup(Clone)/Popup/Confirm"));
            // curNum now equals maxNum, so the wish button is turned off.
            TestGame.RunUntil(() => !TestGame.Find(wishing + "ActivityDesc/ButtonWish").GetComponent<UIButton>().isEnabled);
            Assert.False(TestGame.Find(wishing + "ActivityDesc/ButtonWish").GetComponent<UIButton>().isEnabled);
        });
    }

    [Fact]
    public void LuckyPlateRollsTheChosenPlateAndShowsItsReward()
    {
        // The same two rewards are shared by every plate.
        string list = "\"list\": [ { \"bid\": 1, \"id\": 1001, \"num\": 1 }, { \"bid\": 1, \"id\": 1002, \"num\": 2 } ]";
        // Three plates, types 1 to 3, with pmoney 0, 250 and 500 and pnum 0, 0 and 2. Only plate 3
        // has rolls left.
        string plates = string.Join(", ", new int[] { 0, 0, 2 }.Select((n, i) => "{ \"type\": " + (i + 1) + ", \"pmoney\": " + (i * 250) + ", \"pnum\": " + n + ", " + list + " }"));
        // The roll reply gives item 1002 ×2 with inkey 1.
        PlayActivities(new int[] { 24 }, "\"24-13\": { " + Ok + ", \"remainingTime\": 7200, \"listInfo\": [ " + plates + " ] }, \"24-14\": { " + Ok + ", \"rewardinfo\": { \"bid\": 1, \"id\": 1002, \"num\": 2 }, \"inkey\": 1 }",
            new string[] { "XmlItemDirect", Directs }, server =>
        {
            string plate = City + "MoreActivity/LuckyPlate/LuckPlate/";
            // The plate shown first has 2 rolls.
            TestGame.Shows(plate + "RollPlate/Times", "次數:2");
            Transform goods = Item(plate + "Background", 1).parent;
            // Counts only the active goods slots: the two rewards in the list.
            Assert.Equal(2, Enumerable.Range(0, goods.childCount).Count(i => goods.GetChild(i).gameObject.activeSelf));
            TestGame.Click(TestGame.WaitFor(plate + "RollPlate"));
            // The roll names plate type 3 and the activity.
            Sent(server, "24-14", "{\"ltype\":3,\"activity_id\":24}");
            // The pointer turns for five seconds before the reward shows.
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");

            // A plate with no rolls left is greyed.
            TestGame.Click(TestGame.WaitFor(City + "MoreActivity/LuckyPlate/Level/GreenQuality"));
            TestGame.RunUntil(() => TestGame.Find(plate + "RollPlate").GetComponent<UISprite>().spriteName == "Gray_Plate");
            Assert.Equal("Gray_Plate", TestGame.Find(plate + "RollPlate").GetComponent<UISprite>().spriteName);
        });
    }

    [Fact]
    public void EatFruitServesTheMealAndShowsWhatItGave()
    {
        // status 1 means the meal is ready. The 24-2 reply carries orders at its root.
        PlayActivities(new int[] { 1 }, "\"24-1\": { " + Ok + ", \"status\": 1 }, \"24-2\": { \"status\": 0, \"result\": 1, \"msg\": \"\", \"orders\": 60 }", new string[0], server =>
        {
            string canvas = City + "MoreActivity/EatFruit/MoveCanvas/";
            // The talk label is taken from the 24-1 status before anything is clicked.
            TestGame.Shows(canvas + "Human/TalkCanvas/Label", "[5E1F00]壽司已經\n準備好了，\n快嚐嚐吧！[-]");
            TestGame.Click(TestGame.WaitFor(canvas + "EatBtn"));
            Sent(server, "24-2", "{}");
            // After the meal, the talk label changes to the come-back text.
            TestGame.Shows(canvas + "Human/TalkCanvas/Label", "[5E1F00]記得按時\n再來哦！[-]");
            TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
            // The eat button is removed once the meal is served.
            Assert.Null(TestGame.Find(canvas + "EatBtn"));
        });
    }

    [Fact]
    public void GhostCatchesTwiceCountingTheCatchesDownThenRefusesARefresh()
    {
        // Five choices at positions 1 to 5 with targetid 101 to 105, none caught.
        string choose = "\"choose\": [ " + string.Join(", ", Enumerable.Range(1, 5).Select(i => "{ \"pos\": " + i + ", \"targetid\": " + (100 + i) + ", \"status\": 0 }")) + " ], ";
        // Four targets with ids 201 to 204, all with status 0.
        string target = "\"target\": { \"title\": \"Targets\", \"list\": [ " + string.Join(", ", Enumerable.Range(1, 4).Select(i => "{ \"pos\": " + i + ", \"target\": " + (200 + i) + ", \"status\": 0 }")) + " ] }, ";
        // Each list reply varies only cur against max 2. cur 0 reads 2/2 left, cur 1 reads 1/2 and
        // cur 2 reads 0/2.
        Func<int, string> list = cur => "{ " + Ok + ", \"gold\": 10, \"cur\": " + cur + ", \"max\": 2, \"num\": 5, " + target + choose + "\"ghost_gas\": 3 }";
        // 7-1 opens with cur 0. The 7-2 array answers the two catches in turn, 7-4 is given, and
        // 7-8 answers the reset.
        string replies = "\"7-1\": " + list(0) + ", \"7-2\": [ " + list(1) + ", " + list(2) + " ], \"7-4\": { " + Ok + ", \"change\": [], \"gold\": 20 }, \"7-8\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
        // Names and head icons for every choice and target id.
        string ghosts = string.Concat(new int[] { 101, 102, 103, 104, 105, 201, 202, 203, 204 }.Select(i => "<data id=\"" + i + "\" name=\"Thief" + i + "\" ghost_head_icon=\"g" + i + "\" />"));
        // VIP 0 may reset twice, with the two costs listed in ghost_reload_cost.
        Play(replies, new string[] { "XmlGhost", ghosts, "XmlVip", "<data vip_level=\"0\" ghost_reload_limit=\"2\" ghost_reload_cost=\"1,20|1,40\" />" }, server =>
        {
            // Ghost is reached through the Training list's row named Ghost.
            Open(Bottom + "Training", "Ghost");
            string times = City + "Ghost/GhostChoose/todayTimes";
            TestGame.Shows(times, "今日捉賊次數：[00FF00]2/2[-]");
            // Neither the catch effect nor the reset panel exists before any action.
            Assert.Null(TestGame.Find(City + "Ghost/moveEffect"));
            Assert.Null(TestGame.Find(City + "Ghost/GhostResetCatchPanel(Clone)"));

            Click(Item(City + "Ghost/GhostChoose/grid", 0));
            // Catching the first choice sends its position, 1.
            Sent(server, "7-2", "{\"pos\":1}");
            // The catch plays its effect, then the list shows the count left.
            TestGame.Shows(times, "今日捉賊次數：[00FF00]1/2[-]");
            // The catch effect has been removed by the time the count updates.
            Assert.Null(TestGame.Find(City + "Ghost/moveEffect"));
            Click(Item(City + "Ghost/GhostChoose/grid", 1));
            TestGame.Shows(times, "今日捉賊次數：[00FF00]0/2[-]");
            // Both catches went out as 7-2 requests.
            Assert.Equal(2, server.Received.Count(l => l.StartsWith("7-2 ")));

            // With no catches left, a refresh is refused on the client and 7-3 is never sent.
            TestGame.Click(TestGame.WaitFor(City + "Ghost/refresh"));
            Alerted("抓賊次數已用完！");
            Assert.False(Received(server, "7-3"));

            // The reset panel shows its texts only when asked, and a reset closes it.
            TestGame.Click(TestGame.WaitFor(City + "Ghost/GhostChoose/Ghost/ResetCatchTime"));
            string reset = City + "Ghost/GhostResetCatchPanel(Clone)/Description/";
            // The reset panel's text is built from VIP level 0 and its ghost_reload_limit of 2.
            TestGame.Shows(reset + "Desc3", "[ffff00]您是VIP0的玩家,今天還可重置：[-][00ff00]2次[-]");
            TestGame.Click(TestGame.WaitFor(City + "Ghost/GhostResetCatchPanel(Clone)/Confirm"));
            // Confirming the reset sends 7-8 with an empty body.
            Sent(server, "7-8", "{}");
            // The panel is destroyed once the reset succeeds.
            TestGame.RunUntil(() => TestGame.Find(City + "Ghost/GhostResetCatchPanel(Clone)") == null);
            Assert.Null(TestGame.Find(City + "Ghost/GhostResetCatchPanel(Clone)"));
        });
    }

    #endregion
}
