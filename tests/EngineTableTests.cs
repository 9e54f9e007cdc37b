using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

// What the prefab table and the engine stand-in give a screen beyond named lookups: wired clicks
// (the Alert), effect atlases whose animations end, blank textures, no Start for a component
// destroyed before it; and the table's rules on a table of the test's own.
[Collection("PlayerLoop")]
public class EngineTableTests
{
    /// <summary>
    /// Success actionResult fragment spliced into reply bodies below; the 24-4 reply writes the
    /// same three fields at its top level instead of nesting them.
    /// </summary>
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    /// <summary>
    /// Path under the City's root of the buttons in the More sub-navigation; OpenFromCity gets it
    /// with the button's name appended, as in More + "Setting".
    /// </summary>
    private const string More = "AnchorBottom/SubNavigations/More/OtherNavigations/Buttons/";

    [Fact]
    public void SettingsLogoutAsksAndItsYesReturnsToLogin()
    {
        Server server = TestGame.Start();
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity(More + "Setting");
            // The logout button only raises an Alert, whose text is checked before anything is
            // confirmed.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Setting/ScrollView/Grid/Login/Button"));
            Assert.Equal("確定要登出當前賬號並返回登入介面嗎？", TestGame.WaitFor("Alert(Clone)/uiText").GetComponent<UILabel>().text);

            // The level load that returns to Login builds the first scene again, as the host does.
            Application.levelBuilder = name => Program.BuildScene();
            TestGame.Click(TestGame.WaitFor("Alert(Clone)/yesButton"));
            // The Login root's AccountButton appearing shows the first scene was built again, and
            // the City root must be gone with the old scene.
            TestGame.WaitFor("Login/Bottom/AccountButton");
            Assert.Null(TestGame.Find("City"));
        }
        finally
        {
            // Reset even when an assert fails, so a level load in a later test does not rebuild
            // the first scene through this lambda.
            Application.levelBuilder = null;
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void SignsClaimSends24_4AndShowsTheDaysReward()
    {
        // Replies for the sign screen's list (24-3) and its claim (24-4); day 1 awards 500 of
        // resource id 1, which the XmlResourceBaseCell rows name Silver, so the reward popup must
        // show Silver and 500.
        Server server = TestGame.Start(
            "\"24-3\": { " + Ok + ", \"ctime\": 3600, \"dayAwardList\": [ { \"day\": 1, \"flag\": 2, \"award\": [ { \"bid\": 9, \"id\": 1, \"num\": 500 } ] }, "
            + "{ \"day\": 2, \"flag\": 3, \"award\": [ { \"bid\": 9, \"id\": 2, \"num\": 20 } ] } ] }, "
            + "\"24-4\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }",
            "XmlResourceBaseCell", "<data id=\"1\" name=\"Silver\" quality=\"2\" head_icon=\"silver\" /><data id=\"2\" name=\"Gold\" quality=\"3\" head_icon=\"gold\" />");
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity(More + "Sign");
            GameObject day1 = TestGame.WaitFor("City/anchorModule/Sign/LevelGiftModule(Clone)/Popup/ScrollView/ListContent/LevleGiftItemRenderer(Clone)");
            UILabel button = day1.transform.Find("BtnReward").GetComponentInChildren<UILabel>();
            // The button's label is set from the 24-3 reply after the list appears, so the click
            // waits until it reads the claim text; only day 1 is clicked.
            TestGame.RunUntil(() => button.text == "領取");
            TestGame.Click(day1.transform.Find("BtnReward").gameObject);

            GameObject reward = TestGame.WaitFor("RewardPopup(Clone)/Popup/Reward/GoodsItemRenderer(Clone)");
            Assert.Equal("Silver", reward.transform.Find("Name").GetComponent<UILabel>().text);
            Assert.Equal("500", reward.transform.Find("Number").GetComponent<UILabel>().text);
            // The label captured before the click is the one that changes to the claimed text.
            Assert.Equal("已領取", button.text);
            // Received entries read as the request key, a space, then the JSON body, so this finds
            // a 24-4 whose body names day 1.
            Assert.Contains(server.Received, r => r.StartsWith("24-4 ") && r.EndsWith("{\"day\":1}"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void EquipStrengthenShowsEachResultAfterItsEffectAndTakesASecond()
    {
        // LV is swapped per reply, so item 11 appears at level 1 in the 3-1 list and at levels 2
        // and 4 in the two 3-2 replies.
        string item = "{ \"etid\": 11, \"item_id\": 301, \"level\": LV, \"num\": 1 }";
        // 3-2 is given as an array, one entry per strengthen request in order: the first raises
        // item 11 from 1 to 2 with d_lv 1, the second to 4 with dodge 1 and d_lv 2.
        Server server = TestGame.Start(
            "\"3-1\": { " + Ok + ", \"itemVO\": [ " + item.Replace("LV", "1") + ", { \"etid\": 12, \"item_id\": 302, \"level\": 1, \"num\": 1 } ], \"max\": 50 }, "
            + "\"3-2\": [ { " + Ok + ", \"dodge\": 0, \"d_lv\": 1, \"itemvo\": " + item.Replace("LV", "2") + " }, "
            + "{ " + Ok + ", \"dodge\": 1, \"d_lv\": 2, \"itemvo\": " + item.Replace("LV", "4") + " } ]",
            "XmlItemArm", "<data id=\"301\" name=\"Sword\" quality=\"2\" base_attack=\"10\" strengthenfee_id=\"1\" /><data id=\"302\" name=\"Shield\" quality=\"2\" base_hp=\"10\" strengthenfee_id=\"1\" />",
            "XmlReinforceFee", "<data id=\"1\" name=\"fee\" upgrade_cost_lv1=\"100\" upgrade_cost_lv2=\"200\" upgrade_cost_lv3=\"300\" upgrade_cost_lv4=\"400\" />");
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Equip");
            // [0] picks the first EquipItemRenderer clone, the Sword with etid 11 that both 3-2
            // requests must name.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Equip/ScrollView/EquipListContent/EquipItemRenderer(Clone)[0]/ButtonStrengthen"));
            const string popup = "City/anchorModule/Equip/EquipStrengthenPopup(Clone)/";
            UILabel level = TestGame.WaitFor(popup + "CenterCanvas/RightPanel/WhitePanel/LvLabel").GetComponent<UILabel>();
            UIButton strengthen = TestGame.WaitFor(popup + "buttonGroup/StrengthenBtn").GetComponent<UIButton>();
            UILabel gain = TestGame.WaitFor(popup + "AniPanel/Collection/LevelUp/Label").GetComponent<UILabel>();

            TestGame.Click(strengthen.gameObject);
            // The button comes back when the hammer and glow effects have ended and the result shows.
            TestGame.RunUntil(() => !strengthen.enabled);
            TestGame.RunUntil(() => strengthen.enabled);
            // The gain label carries the reply's d_lv inside colour codes, 1 for the first
            // strengthen, and the level label the item's new level 2.
            Assert.Equal("[de11ff]1[-]", gain.text);
            Assert.Contains("等級[-][000000]2/", level.text);

            TestGame.Click(strengthen.gameObject);
            TestGame.RunUntil(() => !strengthen.enabled);
            TestGame.RunUntil(() => strengthen.enabled);
            // The second reply's d_lv 2 and level 4 show, so each result comes from its own reply:
            // adding 1 to the shown level would give 3.
            Assert.Equal("[de11ff]2[-]", gain.text);
            Assert.Contains("等級[-][000000]4/", level.text);
            // Exactly two 3-2 requests for item 11, one per click.
            Assert.Equal(2, server.Received.Count(r => r.StartsWith("3-2 ") && r.EndsWith("{\"etid\":11}")));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ANewPlayersGuideOpensItsOverlayOnTheFirstStep()
    {
        // Only the login reply 1-2 is replaced, by the sample world's own with the guide fields
        // edited in NewPlayerLogin.
        Server server = TestGame.Start("\"1-2\": " + NewPlayerLogin());
        try
        {
            const string form = "Login/AccountWindow(Clone)/NormalGame/Login/";
            TestGame.Click(TestGame.WaitFor("Login/Bottom/AccountButton"));
            TestGame.Type(TestGame.WaitFor(form + "Form/Username/Input"), "tester");
            TestGame.Type(TestGame.WaitFor(form + "Form/Password/Input"), "secret");
            TestGame.Click(TestGame.WaitFor(form + "Login"));
            // Waits until the account form is gone, the sign that the 1-2 reply was handled,
            // before entering the game.
            TestGame.RunUntil(() => TestGame.Find(form) == null);
            TestGame.Click(TestGame.WaitFor("Login/Bottom/EnterButton"));
            // Step 9000 darkens the screen and shows its first caption over the guide's overlay.
            TestGame.WaitFor("Guide/GuideText1(Clone)");
            Assert.Equal(1f, TestGame.Find("Guide/BlackBackground").GetComponent<UISprite>().alpha);
            // The overlay's Start has read its texture and covers the screen.
            Assert.Equal((int)Config.RealWidth + 4, TestGame.Find("Guide/Overlay/Texture").GetComponent<UITexture>().width);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void EachCopyOfATablePrefabKeepsItsNodesStatesTagsMembersAndClicks()
    {
        string dataPath = Application.dataPath;
        // A fresh folder under the system temp path, named by a new Guid, so each run has its own
        // table to write and delete.
        string folder = Path.Combine(Path.GetTempPath(), "EngineTableTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "Resources"));
        // Three prefabs, read as the asserts below check them: Cpoint, a CpointSprite tagged
        // Navigation whose starGrid and stars fields point at nodes under Stars, with B inactive;
        // Alert, whose two buttons call Alert's click methods; Effect, a UIAnimation whose atlas
        // lists run_02 before run_01 and whose sprite uses that atlas.
        File.WriteAllText(Path.Combine(folder, "Resources", "prefabs.txt"),
            "Tests/Cpoint CpointSprite .#Navigation\n"
            + "\t.+CpointSprite.starGrid=Stars+CpointSprite.stars=Stars/A,Stars/B Stars/B!#Navigation\n"
            + "Tests/Alert Alert yesButton@Alert.OnClickYes noButton@Alert.OnClickNo\n"
            + "Tests/Effect UIAnimation .+UIAtlas.spriteList=run_02,run_01+UISprite.atlas=.\n");
        // Set before any Resources.Load below, so each load reads this folder's Resources table.
        Application.dataPath = folder;
        try
        {
            GameObject cpoint = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tests/Cpoint"));
            CpointSprite script = cpoint.GetComponent<CpointSprite>();
            // The field's node is the one the table names, and none is made under the field's name.
            Assert.Equal("Stars", script.starGrid.name);
            Assert.DoesNotContain("starGrid", Enumerable.Range(0, cpoint.transform.childCount).Select(i => cpoint.transform.GetChild(i).name));
            // The array holds the copy's own nodes, the second one inactive.
            Assert.Equal(new[] { "A", "B" }, script.stars.Select(s => s.name).ToArray());
            // B's parent is the very transform starGrid holds, so the field and the array point
            // into the same copy's tree.
            Assert.Same(script.starGrid.transform, script.stars[1].transform.parent);
            Assert.False(script.stars[1].gameObject.activeSelf);
            // The tag finds the active copy in the scene: not the prefab, not the inactive node.
            Assert.Equal(new[] { cpoint }, GameObject.FindGameObjectsWithTag("Navigation"));

            // Each copy's buttons call its own Alert.
            uint yes = 0, no = 0;
            Alert first = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tests/Alert"))).GetComponent<Alert>();
            Alert second = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tests/Alert"))).GetComponent<Alert>();
            // Separate captures per copy, so a click bound to the other copy's Alert would set the
            // wrong variable and fail an assert.
            first.CloseHandler = detail => yes = detail;
            second.CloseHandler = detail => no = detail;
            TestGame.Click(first.transform.Find("yesButton").gameObject);
            TestGame.Click(second.transform.Find("noButton").gameObject);
            Assert.Equal(Alert.YES, yes);
            Assert.Equal(Alert.NO, no);

            // An animation destroyed in the frame that made it gets no Start; the other plays its first frame.
            GameObject played = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tests/Effect"));
            GameObject dropped = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Tests/Effect"));
            // Only the component is destroyed, in the same frame as its Instantiate, before any
            // frame has run.
            UnityEngine.Object.Destroy(dropped.GetComponent<UIAnimation>());
            PlayerLoop.RunFrame(1f / 60f);
            // The first frame shown is run_01 although the atlas lists run_02 first.
            Assert.Equal("run_01", played.GetComponent<UISprite>().spriteName);
            // No Start ran on the destroyed UIAnimation, so its sprite's name stays null.
            Assert.Null(dropped.GetComponent<UISprite>().spriteName);
        }
        finally
        {
            // Restored before the folder is deleted, so later loads no longer point at the removed
            // table.
            Application.dataPath = dataPath;
            Directory.Delete(folder, true);
            // No server was started here; Stop is still called, with null.
            TestGame.Stop(null);
        }
    }

    // The sample world's login reply for a player who has not started the guide.
    private static string NewPlayerLogin()
    {
        // Walks up from the test output folder to the first ancestor holding
        // stubs/GameServer/world.json; the file must exist in one of them.
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        // The stored reply for 1-2 under world.json's replies object.
        JsonNode login = JsonNode.Parse(File.ReadAllText(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))["replies"]["1-2"];
        // Only these two fields change; step_point 9000 is the guide step the test above waits to
        // see open.
        login["playerVO"]["is_newer"] = 0;
        login["playerVO"]["step_point"] = 9000;
        // Serialised compactly and spliced after "1-2": in the test's replies.
        return login.ToJsonString();
    }
}
