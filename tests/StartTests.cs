using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class StartTests
{
    private const string AccountForm = "Login/AccountWindow(Clone)/NormalGame/Login/";

    private static GameObject sRoot;

    [Fact]
    public void LoginAndEnterGoThroughLoadToTheCityOfTheWorldsPlayer()
    {
        GameServer.Server server = StartGame();
        try
        {
            Click(WaitFor("Login/Bottom/AccountButton"));
            Type(WaitFor(AccountForm + "Form/Username/Input"), "tester");
            Type(WaitFor(AccountForm + "Form/Password/Input"), "secret");
            Click(WaitFor(AccountForm + "Login"));
            // The window closes when the login reply comes.
            RunUntil(() => Find(AccountForm) == null);
            Assert.Null(Find(AccountForm));
            Click(WaitFor("Login/Bottom/EnterButton"));

            GameObject city = WaitFor("City");
            RunUntil(() => Array.Exists(city.GetComponentsInChildren<UILabel>(), l => l.text == "Tester"));
            Assert.Contains(city.GetComponentsInChildren<UILabel>(), l => l.text == "Tester");
            Assert.Contains(city.GetComponentsInChildren<NumberSprite>(), n => n.num == "3");
        }
        finally
        {
            Stop(server);
        }
    }

    [Fact]
    public void EmptyUserNameGetsTheGamesMessageAndNoLogin()
    {
        GameServer.Server server = StartGame();
        try
        {
            Click(WaitFor("Login/Bottom/AccountButton"));
            Type(WaitFor(AccountForm + "Form/Username/Input"), "");
            Type(WaitFor(AccountForm + "Form/Password/Input"), "secret");
            Click(WaitFor(AccountForm + "Login"));

            Assert.Equal("賬號或密碼不能為空!!", WaitFor("Alert(Clone)/uiText").GetComponent<UILabel>().text);
            // The world answers every login, so a request sent would have brought a reply by now.
            RunUntil(() => false, 1f);
            Assert.Null(ModelManager.GetModel<LoginModel>().Parameter);
            Assert.NotNull(Find(AccountForm));
        }
        finally
        {
            Stop(server);
        }
    }

    // The sample world's server, and the first scene as the host builds it.
    private static GameServer.Server StartGame()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")))
        {
            dir = dir.Parent;
        }
        GameServer.Server server = new GameServer.Server(GameServer.World.Load(Path.Combine(dir.FullName, "stubs", "GameServer", "world.json")));
        server.Start(0);
        AssetURI.ServerUrl = "http://" + server.Host + ":" + server.Port;
        Application.dataPath = Path.Combine(dir.FullName, "src");
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "StartTests", Guid.NewGuid().ToString("N"));

        sRoot = new GameObject("UI Root");
        sRoot.AddComponent<UIRoot>();
        sRoot.AddComponent<UIPanel>();
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = sRoot.transform;
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        new GameObject("Index").AddComponent<Index>().isObb = false;
        // The Login screen shows the one channel of the server's channel list.
        UILabel channel = WaitFor("Login/Bottom/ChannelButton/Label").GetComponent<UILabel>();
        RunUntil(() => channel.text == "Local");
        return server;
    }

    // What GameManager.RetrunLogin clears, then the scene goes.
    private static void Stop(GameServer.Server server)
    {
        server.Stop();
        HeroHelper.InvalidateCache();
        ModelManager.DisposeInstance();
        UpdateManager.DisposeInstance();
        SocketManager.DisposeInstance();
        Application.LoadLevel("Main");
        PlayerLoop.RunFrame(0.02f);
    }

    private static void RunUntil(Func<bool> done, float seconds = 20f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            PlayerLoop.RunFrame(1f / 60f);
            Thread.Sleep(5);
        }
    }

    private static GameObject WaitFor(string path)
    {
        RunUntil(() => Find(path) != null);
        GameObject go = Find(path);
        Assert.True(go != null, path + " is not shown");
        return go;
    }

    // An active node by its path under the UI root, as the host finds it (no placeholder node is made).
    private static GameObject Find(string path)
    {
        Transform node = sRoot.transform;
        foreach (string name in path.Trim('/').Split('/'))
        {
            Transform next = null;
            for (int i = 0; i < node.childCount && next == null; i++)
            {
                Transform child = node.GetChild(i);
                if (child.name == name && child.gameObject.activeSelf) next = child;
            }
            if (next == null) return null;
            node = next;
        }
        return node.gameObject;
    }

    private static void Click(GameObject go)
    {
        UICamera.Click(go);
    }

    private static void Type(GameObject go, string text)
    {
        go.GetComponent<UIInput>().value = text;
    }
}
