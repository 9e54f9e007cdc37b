/*
 * Checks model notifications and UIListContent without a server: one test loads the
 * PreAnnouncement module from the game's own prefab table and drives it by notification, the
 * others build a model or a list by hand. Frame advances the shared PlayerLoop by 0.02 s, and each
 * step that needs a destroy or a list rebuild to take effect runs one before its asserts. mCalls
 * counts OnData calls; xUnit makes a new instance for each test, so it starts at zero in every
 * one.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class FrameworkTests
{
    private int mCalls;

    private void OnData(object data)
    {
        mCalls++;
    }

    private static void Frame()
    {
        PlayerLoop.RunFrame(0.02f);
    }

    // The placeholder prefabs come from src/Resources/prefabs.txt.
    private static void UseGameFolder()
    {
        DirectoryInfo dir = new DirectoryInfo(System.AppContext.BaseDirectory);
        // Walks up from the test output folder to the one holding src/Resources/prefabs.txt, then
        // points Application.dataPath at its src.
        while (!File.Exists(Path.Combine(dir.FullName, "src", "Resources", "prefabs.txt")))
        {
            dir = dir.Parent;
        }
        Application.dataPath = Path.Combine(dir.FullName, "src");
    }

    [Fact]
    public void ModelNotifiesTheObserverOfItsController()
    {
        UseGameFolder();
        // Drops the model instances left by earlier tests, so GetModel makes a fresh
        // PreAnnouncementModel.
        ModelManager.DisposeInstance();
        PreAnnouncementModel model = ModelManager.GetModel<PreAnnouncementModel>();
        // Neither announcement request is sent.
        model.type = 2;
        GameObject module = AssetManager.LoadModule("PreAnnouncement");
        // After a frame the module is still hidden; only the notification below shows it.
        Frame();
        Assert.False(module.activeSelf);

        ASObject data = new ASObject();
        data["stop_server"] = "1";
        data["is_show_close"] = "0";
        data["abstract"] = "text";
        data["area"] = string.Empty;
        data["time_str"] = string.Empty;
        data["content"] = string.Empty;
        data["reward_str"] = string.Empty;
        model.NotifyAnObserver("Open_frontt", data);
        Assert.True(module.activeSelf);
        Assert.Equal("遊戲公告", UnityHelper.GetLabel(module, "Title/Label").text);

        // OnDestroy removes the observers with new delegates for the same methods.
        Object.Destroy(module);
        Frame();
        Assert.False(model.HasObserver("Open_frontt"));
        Assert.False(model.HasObserver("Open_pre_announcement"));
    }

    [Fact]
    public void OnceObserverFiresOnceAndRemovedObserverNotAtAll()
    {
        PreAnnouncementModel model = new PreAnnouncementModel();
        model.AddOnceObserver("once", OnData);
        model.NotifyAnObserver("once", null);
        model.NotifyAnObserver("once", null);
        Assert.Equal(1, mCalls);
        Assert.False(model.HasObserver("once"));

        model.AddObserver("kept", OnData);
        // A new delegate for the same method and target compares equal to the one added, so it is
        // removed and the count stays 1.
        model.RemoveObserver("kept", new NotificationObserver(OnData));
        model.NotifyAnObserver("kept", null);
        Assert.Equal(1, mCalls);
    }

    [Fact]
    public void ObserverThatRemovesItselfLeavesTheOthersCalled()
    {
        PreAnnouncementModel model = new PreAnnouncementModel();
        int selfCalls = 0;
        NotificationObserver self = null;
        // self is declared as null first so the anonymous method can name itself in
        // RemoveObserver.
        self = delegate(object data)
        {
            selfCalls++;
            model.RemoveObserver("event", self);
        };
        model.AddObserver("event", self);
        model.AddObserver("event", OnData);
        model.NotifyAnObserver("event", null);
        model.NotifyAnObserver("event", null);
        Assert.Equal(1, selfCalls);
        // OnData ran on both notifications, so removing an observer during dispatch did not skip
        // the one after it.
        Assert.Equal(2, mCalls);
    }

    private static UIListContent CreateList(ListCollection items)
    {
        GameObject scroll = new GameObject("ScrollView");
        scroll.AddComponent<UIPanel>();
        scroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
        GameObject go = new GameObject("ListContent");
        go.transform.parent = scroll.transform;
        UIListContent list = go.AddComponent<UIListContent>();
        GameObject renderer = new GameObject("ItemRenderer");
        renderer.AddComponent<UIItemRenderer>();
        list.ItemRenderer = renderer;
        list.DataProvider = items;
        // One frame lets the list make a renderer for each item before the caller inspects it.
        Frame();
        return list;
    }

    [Fact]
    public void ListContentShowsEachItemAndOneAdded()
    {
        ListCollection items = new ListCollection(new string[] { "a", "b", "c" });
        UIListContent list = CreateList(items);
        UIItemRenderer[] renderers = list.GetComponentsInChildren<UIItemRenderer>();
        Assert.Equal(3, renderers.Length);
        Assert.Equal("b", renderers[1].Data);

        items.Add("d");
        Frame();
        renderers = list.GetComponentsInChildren<UIItemRenderer>();
        Assert.Equal(4, renderers.Length);
        Assert.Equal("d", renderers[3].Data);
    }

    [Fact]
    public void ListContentFollowsRemoveAndClear()
    {
        ListCollection items = new ListCollection(new string[] { "a", "b", "c" });
        UIListContent list = CreateList(items);

        items.Remove("b");
        Frame();
        UIItemRenderer[] renderers = list.GetComponentsInChildren<UIItemRenderer>();
        Assert.Equal(2, renderers.Length);
        // After b is removed the second renderer holds c, so the later items move down a place.
        Assert.Equal("c", renderers[1].Data);

        items.Clear();
        Frame();
        Assert.Empty(list.GetComponentsInChildren<UIItemRenderer>());
    }
}
