using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using Network;
using UnityEngine;
using Xunit;

// SocketManager and the popups it opens are the game's shared state, as in the other PlayerLoop tests.
[Collection("PlayerLoop")]
public class NetworkTests
{
    /// <summary> runs the game's frames until the condition holds or 5 seconds pass </summary>
    private static void RunFrames(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 5000)
        {
            SocketManager.GetInstance().Update(0.02f);
            Thread.Sleep(10);
        }
    }

    [Fact]
    public void RequestGetsTheWorldsReplyWithItsOwnArgs()
    {
        Server server = TestGame.StartServer(false, "\"7-3\": [ { \"value\": 42, \"names\": [ \"a\", 1.5 ] }, { \"value\": 43 } ]");
        SocketManager manager = SocketManager.GetInstance();
        ASObject response = null;
        ASObject request = null;
        manager.RegisterCallback(7, 3, delegate(ASObject res, ASObject req) { response = res; request = req; }, false);
        try
        {
            manager.Start("127.0.0.1", server.Port);
            ASObject args = new ASObject();
            args["id"] = 5;
            manager.PushMessage(7, 3, args);
            RunFrames(() => response != null);

            Assert.NotNull(response);
            Assert.Equal(42, response["value"]);
            Assert.Equal(new object[] { "a", 1.5 }, (object[])response["names"]);
            Assert.Same(args, request);

            // the world's next reply for the pair comes with the next request
            response = null;
            manager.PushMessage(7, 3, null);
            RunFrames(() => response != null);
            Assert.Equal(43, response["value"]);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void RegisteredProtocolGivesTheTypedReplyAsData()
    {
        // as BattleModel's callbacks read it: response["data"] as BattleFightValue
        Server server = TestGame.StartServer(false, "\"7-4\": { \"actionResult\": { \"result\": 1 }, \"win\": 1 }");
        SocketManager manager = SocketManager.GetInstance();
        ASObject response = null;
        manager.RegisterProtocol(7, 4, typeof(BattleFightValue));
        manager.RegisterCallback(7, 4, delegate(ASObject res, ASObject req) { response = res; }, false);
        try
        {
            manager.Start("127.0.0.1", server.Port);
            manager.PushMessage(7, 4, null);
            RunFrames(() => response != null);

            Assert.NotNull(response);
            BattleFightValue value = response["data"] as BattleFightValue;
            Assert.Equal(1, value.win);
            Assert.Equal(1, value.actionResult.result);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void ConnectFailureReachesOnConnectFailed()
    {
        // a port that was free a moment ago: nothing listens on it
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        SocketManager manager = SocketManager.GetInstance();
        bool stopped = false;
        manager.Start("127.0.0.1", port);
        manager.onStop += delegate() { stopped = true; };
        try
        {
            // OnConnectFailed stops the manager, which raises onStop
            RunFrames(() => stopped);
            Assert.True(stopped);
        }
        finally
        {
            TestGame.Stop(null);
        }
    }

    [Fact]
    public void Amf3RoundTripKeepsReferencesAndNesting()
    {
        ASObject shared = new ASObject();
        shared["name"] = "same";
        ASObject value = new ASObject();
        value["first"] = shared;
        value["second"] = shared;
        value["list"] = new object[] { "same", -7, 300, 1 << 28, 0.25, true, null, new object[] { new ASObject() } };

        byte[] bytes = AMFCoder.Encode(value);
        ASObject decoded = (ASObject)AMFCoder.Decode(bytes);

        Assert.Same(decoded["first"], decoded["second"]);
        Assert.Equal("same", ((ASObject)decoded["first"])["name"]);
        object[] list = (object[])decoded["list"];
        Assert.Equal(new object[] { "same", -7, 300, (double)(1 << 28), 0.25, true, null }, list[0..7]);
        Assert.Empty((ASObject)((object[])list[7])[0]);

        // as the format writes them: 300 as a two-byte U29, a repeated string as a reference
        Assert.Equal(new byte[] { 0x04, 0x82, 0x2C }, AMFCoder.Encode(300));
        Assert.Equal(new byte[] { 0x09, 0x05, 0x01, 0x06, 0x03, 0x78, 0x06, 0x00 }, AMFCoder.Encode(new string[] { "x", "x" }));

        // typed objects with a sealed member, the second by a traits reference, decode to ASObject
        object[] typed = (object[])AMFCoder.Decode(new byte[] { 0x09, 0x05, 0x01, 0x0A, 0x13, 0x01, 0x03, 0x78, 0x04, 0x01, 0x0A, 0x01, 0x04, 0x02 });
        Assert.Equal(1, ((ASObject)typed[0])["x"]);
        Assert.Equal(2, ((ASObject)typed[1])["x"]);
    }
}
