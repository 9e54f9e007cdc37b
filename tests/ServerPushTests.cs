/*
 * Each test starts a local world whose canned replies are keyed by "module-action" and drives the
 * game's screens through TestGame. It then checks both what the screen shows and which requests
 * reached server.Received, matched by their "module-action " prefix and JSON text. A reply may
 * carry "pushBefore" and "push" lists; in each pushed message, "dest-cmd" names the handler and
 * "body" holds the payload. TestGame.Stop sits in each finally, so it runs even when an assertion
 * fails.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The messages that a world pushes before and after a reply reach the game's push handlers: the
// Bag's list before a sale's reply, chat and the broadcast banner after theirs; and the channel
// host's pre-announcement page.
[Collection("PlayerLoop")]
public class ServerPushTests
{
    /// <summary>
    /// Holds only the status fields, without braces, so a reply can wrap them as its actionResult
    /// (3-12, 23-3) or list them inline beside its other fields (3-5, 11-1).
    /// </summary>
    private const string Ok = "\"status\": 0, \"result\": 1, \"msg\": \"\"";
    /// <summary>
    /// The chat window's message container; Messages reads the renderers under it.
    /// </summary>
    private const string Chat = "City/anchorModule/Chat/Form/ChatArea/ScrollView/Layout";

    // A pushed chat message (130-2) from a sender on a channel.
    private static string Message(int channel, int id, string name, string msg)
    {
        // Builds a 130-2 push envelope. The tests use channel 0 for the world channel, 3 for
        // whispers and 1 for the City's banner. For example, Message(0, 20002, "Mei", "Welcome!")
        // is a world-channel line from player 20002.
        return "{ \"dest-cmd\": \"130-2\", \"body\": { \"channelId\": " + channel + ", \"specilId\": \"\", \"msg\": \"" + msg + "\", \"playerId\": " + id
            + ", \"playerName\": \"" + name + "\", \"vip\": 0, \"common_id\": \"\", \"tname\": \"\", \"pname\": \"Tester\", \"huid\": \"\", \"data\": { \"playerId\": " + id
            + ", \"level\": 5, \"power\": 300, \"heroId\": 1, \"headId\": 1 } } }";
    }

    // The texts of the chat window's messages, in order.
    private static string[] Messages()
    {
        GameObject layout = TestGame.Find(Chat);
        // Returns an empty array while the chat window is not open, so RunUntil conditions can
        // poll it before the window exists.
        return layout == null ? new string[0] : layout.GetComponentsInChildren<UIChatMessageRender>().Select(r => r.label.text).ToArray();
    }

    [Fact]
    public void SellingAnItemRemovesItFromTheBagAndItsCapacityWhenItsPushComesFirst()
    {
        // The bag holds etid 1 (item 1001, 2 of them) and etid 2 (item 1002, 5), with room for 50.
        // The sale's reply is preceded by a 120-6 push that sets etid 1 to 0, so the bag changes
        // before the reply is handled.
        Server server = TestGame.Start(
            "\"3-12\": { \"actionResult\": { " + Ok + " }, \"itemVO\": [ { \"etid\": 1, \"item_id\": 1001, \"num\": 2 }, { \"etid\": 2, \"item_id\": 1002, \"num\": 5 } ], \"max\": 50 }, "
            + "\"3-5\": { " + Ok + ", \"pushBefore\": [ { \"dest-cmd\": \"120-6\", \"body\": { \"etid\": 1, \"item_id\": 1001, \"num\": 0 } } ] }",
            "XmlItemDirect", "<data id=\"1001\" name=\"A\" quality=\"1\" sell_able=\"1\" sell_num=\"10\" /><data id=\"1002\" name=\"B\" quality=\"2\" sell_able=\"1\" sell_num=\"20\" />");
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Bag");
            GameObject list = TestGame.WaitFor("City/anchorModule/Bag/ListPanel/ListContent");
            // Reads the labels afresh on each call, because the list's renderers are rebuilt when
            // the bag changes.
            System.Func<string[]> names = () => list.GetComponentsInChildren<UIBagDirectRenderer>().Select(r => r.transform.Find("Name").GetComponent<UILabel>().text).ToArray();
            // Sorted by quality, the higher first.
            TestGame.RunUntil(() => names().SequenceEqual(new string[] { "B", "A" }));
            Assert.Equal(new string[] { "B", "A" }, names());

            TestGame.Click(TestGame.WaitFor("City/anchorModule/Bag/Menu/ButtonSell"));
            GameObject sell = TestGame.WaitFor("SellItemPopup(Clone)/ScrollView/ListContent");
            // The popup fills its rows after it opens, so the test waits for A's row before
            // clicking it.
            TestGame.RunUntil(() => sell.GetComponentsInChildren<UILabel>().Any(l => l.name == "Name" && l.text == "A"));
            UILabel a = sell.GetComponentsInChildren<UILabel>().First(l => l.name == "Name" && l.text == "A");
            // The row's CheckBox is a sibling of its Name label.
            TestGame.Click(a.transform.parent.Find("CheckBox").gameObject);
            TestGame.Click(TestGame.WaitFor("SellItemPopup(Clone)/Bottom/Sell"));

            // The 120-6 push drops A, which leaves one entry.
            TestGame.RunUntil(() => names().Length == 1);
            Assert.Equal(new string[] { "B" }, names());
            // The sale's reply recounts the capacity from the list that its update already changed.
            TestGame.Shows("City/anchorModule/Bag/Bottom/LabelCapacity", "攜帶數: [00ff00]1/50");
            // The sale request names the checked entry's etid 1 together with its count of 2.
            Assert.Contains(server.Received, r => r.StartsWith("3-5 ") && r.Contains("\"istr\":\"1:2|\""));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void AChatMessagePushedAfterTheSendShowsInTheWorldChannelWithItsSender()
    {
        // A single 11-1 reply whose push carries one world-channel message from Mei.
        Server server = TestGame.Start("\"11-1\": { " + Ok + ", \"push\": [ " + Message(0, 20002, "Mei", "Welcome!") + " ] }");
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Chat");
            TestGame.Type(TestGame.WaitFor("City/anchorModule/Chat/Form/ChatInput"), "Hello");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Chat/Form/ButtonSend"));

            TestGame.RunUntil(() => Messages().Length == 1);
            // Only the pushed message is listed; the test's own "Hello" adds no line, which
            // Assert.Single relies on.
            string shown = Assert.Single(Messages());
            Assert.Contains("Mei", shown);
            // Each line is rendered as the sender's name followed by " 說:" and the text.
            Assert.EndsWith(" 說:Welcome!", shown);
            // The send goes out on channel 0 with the typed text.
            Assert.Contains(server.Received, r => r.StartsWith("11-1 ") && r.Contains("\"channelId\":0") && r.Contains("\"msg\":\"Hello\""));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void APushedWhisperFromABlacklistedSenderIsDropped()
    {
        // The two replies are used in turn: the first answers the world send, and the second
        // answers the whisper with one whisper from Mei (20002) and one from Lin (20003).
        Server server = TestGame.Start("\"11-1\": [ { " + Ok + ", \"push\": [ " + Message(0, 20002, "Mei", "Welcome!") + " ] }, "
            + "{ " + Ok + ", \"push\": [ " + Message(3, 20002, "Mei", "Psst!") + ", " + Message(3, 20003, "Lin", "Hi!") + " ] } ]");
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Chat");
            TestGame.Type(TestGame.WaitFor("City/anchorModule/Chat/Form/ChatInput"), "Hello");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Chat/Form/ButtonSend"));
            // The sender's name on Mei's message opens her card, whose Black button asks first.
            TestGame.Click(TestGame.WaitFor(Chat + "/ChatMessageRenderer(Clone)"));
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Chat/ChatUserPanel(Clone)/Black"));
            // Blacklisting waits for the Alert's confirmation.
            TestGame.Click(TestGame.WaitFor("Alert(Clone)/yesButton"));
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Chat/ChatUserPanel(Clone)/Close"));
            // The private tab shows the target field, which takes the recipient's name.
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Chat/Form/TabMenu/TabPrivate"));
            TestGame.Type(TestGame.WaitFor("City/anchorModule/Chat/Form/ChatTarget/InputTarget"), "Lin");
            TestGame.Type(TestGame.WaitFor("City/anchorModule/Chat/Form/ChatInput"), "Hello");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Chat/Form/ButtonSend"));

            TestGame.RunUntil(() => Messages().Any(m => m.Contains("Lin")));
            // Runs frames for another half second, so that a message handled after Lin's would
            // still show up before the count is checked.
            TestGame.RunUntil(() => false, 0.5f);
            // Only Lin's whisper is listed: Mei's, from the blacklisted 20002, never reaches the
            // list.
            string shown = Assert.Single(Messages());
            Assert.Contains("Lin", shown);
            // A whisper request carries channel 3 and names its target in specilId.
            Assert.Contains(server.Received, r => r.StartsWith("11-1 ") && r.Contains("\"channelId\":3") && r.Contains("\"specilId\":\"Lin\""));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void WorldPushesComeBeforeAndAfterTheReplyInTheirOrder()
    {
        // Bo's message comes in pushBefore, and Mei's then Lin's come in push, so the expected
        // order is Zero, reply, First, Second.
        Server server = TestGame.Start("\"11-1\": { " + Ok + ", \"pushBefore\": [ " + Message(0, 20004, "Bo", "Zero") + " ], \"push\": [ " + Message(0, 20002, "Mei", "First") + ", " + Message(0, 20003, "Lin", "Second") + " ] }");
        try
        {
            TestGame.EnterCity();
            TestGame.OpenFromCity("AnchorBottom/SubNavigations/Chat");
            List<string> arrived = new List<string>();
            // These callbacks record the order in which messages arrive, alongside the game's own
            // handlers, which still draw the chat lines.
            SocketManager.GetInstance().RegisterCallback(11, 1, (response, request) => arrived.Add("reply"), false);
            // The world channel's messages only, not the City's broadcast.
            SocketManager.GetInstance().RegisterCallback(130, 2, (response, request) => { if ((int)response["channelId"] == 0) arrived.Add((string)response["msg"]); }, false);
            TestGame.Type(TestGame.WaitFor("City/anchorModule/Chat/Form/ChatInput"), "Hello");
            TestGame.Click(TestGame.WaitFor("City/anchorModule/Chat/Form/ButtonSend"));

            // Four entries: one pushed before the reply, the reply itself, and two pushed after.
            TestGame.RunUntil(() => arrived.Count == 4);
            Assert.Equal(new string[] { "Zero", "reply", "First", "Second" }, arrived);
            // The chat window shows the three world messages in the order they arrived.
            Assert.Equal(3, Messages().Length);
            Assert.EndsWith("Zero", Messages()[0]);
            Assert.EndsWith("First", Messages()[1]);
            Assert.EndsWith("Second", Messages()[2]);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void APushedBroadcastShowsInTheCitysBanner()
    {
        // The City's badge requests end with 23-3, whose reply the world follows with a broadcast.
        Server server = TestGame.Start("\"23-3\": { \"actionResult\": { " + Ok + " }, \"cget\": 2, \"ctime\": 0, \"awardvo\": [], \"push\": [ " + Message(1, 0, "", "Big news") + " ] }");
        try
        {
            TestGame.EnterCity();
            // EnterCity's 23-3 reply pushes a channel-1 message, which the banner label shows.
            UILabel banner = TestGame.WaitFor("BroadcastController(Clone)/Banner/Message").GetComponent<UILabel>();
            Assert.Equal("Big news", banner.text);
            Assert.Contains(server.Received, r => r.StartsWith("23-3 "));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ThePreAnnouncementShowsTheWorldsTextAtLoginAndClosesOnConfirm()
    {
        // No canned replies are given; the announcement text asserted below comes from the world's
        // defaults.
        Server server = TestGame.Start();
        try
        {
            UILabel text = TestGame.WaitFor("PreAnnouncement/StopTakingCanvas/Label").GetComponent<UILabel>();
            // The NGUI colour markup, [000000] to open and [-] to close, stays in the label's
            // text.
            Assert.Equal("[000000]Welcome to the local world.[-]", text.text);
            TestGame.Click(TestGame.WaitFor("PreAnnouncement/Confirm"));
            // The page is removed only after the confirm click has been handled across some
            // frames.
            TestGame.RunUntil(() => TestGame.Find("PreAnnouncement") == null);
            Assert.Null(TestGame.Find("PreAnnouncement"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
