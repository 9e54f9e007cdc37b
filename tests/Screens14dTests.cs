using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

// CollectActivity and HeroShowActivity, each opened from the City as the game opens it, against a
// world of the test's own: its main action's request and what the screen shows of the reply, then
// the gates and failure replies that the screens rest on.
[Collection("PlayerLoop")]
public class Screens14dTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string City = "City/anchorModule/";

    // The sample world's player (its 1-2 reply) at this level.
    private static string Level(int level)
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        JsonNode reply = JsonNode.Parse(File.ReadAllText(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))["replies"]["1-2"];
        reply["playerVO"]["level"] = level;
        return "\"1-2\": " + reply.ToJsonString();
    }

    private static void Shows(string path, string text)
    {
        UILabel label = TestGame.WaitFor(path).GetComponent<UILabel>();
        TestGame.RunUntil(() => label.text == text);
        Assert.Equal(text, label.text);
    }

    // The request line that the server received: "dest-cmd sn=N args", args as JSON.
    private static void Sent(Server server, string command, string args)
    {
        Func<bool> found = () => { lock (server.Received) { return server.Received.Any(l => l.StartsWith(command + " ") && l.EndsWith(" " + args)); } };
        TestGame.RunUntil(found);
        Assert.True(found(), command + " " + args + " was not sent");
    }

    #region HeroShowActivity

    // The hero show's box ready to claim (cget 1), and its claim's reply.
    private static string HeroShow(string claim)
    {
        return "\"23-3\": { " + Ok + ", \"cget\": 1, \"ctime\": 0 }, \"23-4\": " + claim + ", "
            + "\"24-12\": { " + Ok + ", \"active\": [ { \"id\": 18, \"active\": 1, \"ctype\": 0, \"seri\": 18 }, { \"id\": 19, \"active\": 1, \"ctype\": 0, \"seri\": 19 } ] }, "
            + "\"25-12\": { " + Ok + ", \"buy_status\": 0, \"reward\": [ { \"bid\": 9, \"id\": 99902, \"num\": 100 } ], \"max_day\": 30, \"have_pay\": 60, \"need_gold\": 60, "
            + "\"luxury\": { \"lux_buy_status\": 0, \"lux_reward\": [ { \"bid\": 9, \"id\": 99902, \"num\": 200 } ], \"lux_max_day\": 30, \"lux_have_pay\": 0, \"lux_need_gold\": 300 } }";
    }

    // The hero show's activities (show 1), with the gift that the City's button scrolls.
    private static readonly string[] HeroShowTables =
    {
        "XmlHuodongHeroShow", "<data id=\"118\" name=\"A\" huodongid=\"18\" show=\"1\" gift=\"0:1001:2\" realid=\"18\" /><data id=\"119\" name=\"B\" huodongid=\"19\" show=\"1\" gift=\"\" realid=\"19\" />"
    };

    // HeroShowActivity from the City's button, which shows on a channel with its vip setting on.
    private static Server OpenHeroShow(string claim)
    {
        Server server = TestGame.StartWithChannel("vip", 1, Level(5) + ", " + HeroShow(claim), HeroShowTables);
        TestGame.EnterCity();
        GameObject city = TestGame.WaitFor("City");
        TestGame.RunUntil(() => ModuleManager.City == city);
        TestGame.Click(TestGame.WaitFor("City/AnchorBottom/HeroShowActivityButton"));
        TestGame.WaitFor(City + "HeroShowActivity");
        return server;
    }

    [Fact]
    public void HeroShowActivityListsItsActivitiesAndClaimsItsBox()
    {
        Server server = OpenHeroShow("{ " + Ok + ", \"cget\": 2, \"awardvo\": [ { \"bid\": 0, \"id\": 1001, \"num\": 2 } ] }");
        try
        {
            Sent(server, "24-12", "{\"show\":\"1\"}");
            TestGame.Click(TestGame.WaitFor(City + "HeroShowActivity/RewardPanel/Bg/Box"));
            Sent(server, "23-4", "{}");
            TestGame.WaitFor("RewardPopup(Clone)");
            TestGame.RunUntil(() => TestGame.Find(City + "HeroShowActivity/RewardPanel") == null);
            Assert.Null(TestGame.Find(City + "HeroShowActivity/RewardPanel"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    #endregion
}
