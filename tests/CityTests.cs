/*
 * Exercises the City through its own buttons and model against a stubbed server. It covers opening
 * a module and showing its first reply, refusing a module above the player's level, and moving
 * from More to Other to Setting. It also covers toggling a badge from CityModel, resolving indexed
 * host paths and pulsing the level-up popup's texts. Tests that rely on the City's Start hooks
 * enter through EnterStartedCity; the others call EnterCity directly.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The City's navigation as a user reaches it, and the host's paths to rows of the same name.
[Collection("PlayerLoop")]
public class CityTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";

    [Fact]
    public void ANavigationButtonOpensItsModuleWhichShowsItsFirstReply()
    {
        // 14-1 is stubbed with a max_order of 7, the value the Arena's best-rank label must show.
        Server server = TestGame.Start("\"14-1\": { " + Ok + ", \"athletics\": { \"max_order\": 7 }, \"defianterList\": [] }");
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorTop/SubNavigations/Arena");

            UILabel best = TestGame.WaitFor("City/anchorModule/Arena/curRankNum").GetComponent<UILabel>();
            // The label is polled until the reply's 7 reaches it, then checked in full with its
            // colour markup.
            TestGame.RunUntil(() => best.text.Contains("7"));
            Assert.Equal("歷史最高排名: [FFFF00]7[-]", best.text);
            // Each received request starts with its command and a space, so this prefix match
            // finds the 14-1 request.
            Assert.Contains(server.Received, r => r.StartsWith("14-1 "));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void AModuleAboveThePlayersLevelShowsItsMessageAndOpensNothing()
    {
        // The sample world's player is level 3; its open conditions open Tactics at 15.
        Server server = TestGame.Start();
        try
        {
            EnterStartedCity();
            TestGame.Click(TestGame.WaitFor("City/AnchorBottom/SubNavigations/Tactics"));

            Assert.Equal("等級15開放", TestGame.WaitFor("LabelAlert(Clone)/label").GetComponent<UILabel>().text);
            // With a condition that never holds, frames run up to the 0.5 limit, so a module
            // opened late would still be caught by the null checks.
            TestGame.RunUntil(() => false, 0.5f);
            Assert.Null(TestGame.Find("City/anchorModule/Tactics"));
            Assert.Null(ModuleManager.Current);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void MoreOpensTheMoreScreenWhoseSettingOpensSetting()
    {
        Server server = TestGame.Start();
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/Other");
            // The menu closes as the module opens.
            Assert.Null(TestGame.Find("City/AnchorBottom/SubNavigations/More/OtherNavigations"));
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Other/Center/Navigation/Setting"));

            TestGame.WaitFor("City/anchorModule/Setting");
            // Other goes away some frames after Setting shows, so its removal is waited for before
            // the assertion.
            TestGame.RunUntil(() => TestGame.Find("City/anchorModule/Other") == null);
            Assert.Null(TestGame.Find("City/anchorModule/Other"));
            // Its Notice shows the sample world's first notice.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Setting/ScrollView/Grid/Notice/Button"));
            TestGame.Shows("NewBulletinBoard/Popup/DescCanvas/Sprite/ScrollView/Outline/Desc/Label", "New heroes");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void AFlagOfTheCityModelShowsAndClearsTheBadgeOnItsButton()
    {
        Server server = TestGame.Start();
        try
        {
            EnterStartedCity();
            CityModel model = ModelManager.GetModel<CityModel>();
            const string badge = "City/AnchorBottom/SubNavigations/Mail/NumberFlag";

            // Setting the Mail flag puts a NumberFlag under the Mail button; clearing it removes
            // the badge over later frames, hence the wait.
            model.UpdateFlag("Mail", true);
            // The badge is the NumberFlag prefab's copy, not a node that the lookup made.
            Assert.Single(TestGame.WaitFor(badge).GetComponents<UISprite>());
            model.UpdateFlag("Mail", false);
            TestGame.RunUntil(() => TestGame.Find(badge) == null);
            Assert.Null(TestGame.Find(badge));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void AHostPathPicksTheNthOfSameNamedActiveRows()
    {
        Server server = TestGame.Start();
        try
        {
            Transform root = UIRoot.list[0].transform;
            // Three rows named Row go under the first UI root, and the first is then deactivated,
            // so only two count for the lookup.
            GameObject[] rows = Enumerable.Range(0, 3).Select(i => new GameObject("Row")).ToArray();
            foreach (GameObject row in rows)
            {
                row.transform.parent = root;
            }
            rows[0].SetActive(false);

            // The plain name gives the first active row, [1] the second, and [2] nothing, since
            // only two rows are active.
            Assert.Same(rows[1], TestGame.Find("Row"));
            Assert.Same(rows[2], TestGame.Find("Row[1]"));
            Assert.Null(TestGame.Find("Row[2]"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ALevelUpShowsItsPopupWhoseTextsPulseInTurn()
    {
        // After the City's 23-3 the server pushes the player's new level.
        Server server = TestGame.Start("\"23-3\": { " + Ok + ", \"cget\": 2, \"ctime\": 0, \"awardvo\": [], \"push\": [ { \"dest-cmd\": \"100-101\", \"body\": { \"list\": [ { \"type\": \"level\", \"value\": 4 } ] } } ] }",
            "XmlLevelupGifts", "<data level=\"4\" energy_gift=\"5\" endurance_gift=\"0\" gold_gift=\"20\" />");
        try
        {
            EnterStartedCity();
            Transform texts = TestGame.WaitFor("LevelupPopup(Clone)/Text").transform;
            Assert.Equal("20", TestGame.WaitFor("LevelupPopup(Clone)/LevelReward/Value").GetComponent<UILabel>().text);
            // The first text is raised for its pulse, then the next.
            UISprite first = texts.GetChild(0).GetComponent<UISprite>();
            UISprite second = texts.GetChild(1).GetComponent<UISprite>();
            TestGame.RunUntil(() => first.depth == 9);
            TestGame.RunUntil(() => second.depth == 9);
            Assert.Equal(9, second.depth);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    // The City once its Start has hooked its buttons and observers.
    private static void EnterStartedCity()
    {
        GameObject city = TestGame.EnterCity();
        // EnterCity returns the City object, and Start has run once ModuleManager.City refers to
        // it.
        TestGame.RunUntil(() => ModuleManager.City == city);
    }
}
