using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;
using static TestGame;

// Each feature screen opened from the City as the game opens it; its model's first request goes
// to the stand-in server, and the screen shows the world's reply.
[Collection("PlayerLoop")]
public class FeatureTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";

    [Fact]
    public void GenuineShowsTheDrawPriceAndTheShopOfItsListReplies()
    {
        Server server = TestGame.Start(
            "\"6-1\": { " + Ok + ", \"cur_star\": 1, \"gold\": 150, \"status\": 1, \"listvo\": [ { \"etid\": 7, \"item_id\": 501 } ] }, "
            + "\"6-5\": { " + Ok + ", \"listvo\": [ { \"item_id\": 501 }, { \"item_id\": 502 } ] }",
            "XmlZhenqiChoose", "<data id=\"1\" quality=\"2\" zhenqi_cost=\"20\" />",
            "XmlZhenqi", "<data id=\"501\" name=\"A\" head_icon=\"zq_1\" quality=\"2\" /><data id=\"502\" name=\"B\" head_icon=\"zq_2\" quality=\"3\" />");
        try
        {
            TestGame.EnterCity();
            ModuleManager.Show("Genuine");

            Shows("Genuine/GenuineGet/lblCallPrice", "150");
            TestGame.Click(TestGame.WaitFor("Genuine/tabGenuineShop"));
            // The shop list's entries show the names of the reply's items.
            GameObject shop = TestGame.WaitFor("Genuine/GenuineShop/pnlShop/ListContent");
            Func<string[]> names = () => shop.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
            TestGame.RunUntil(() => names().Length == 2);
            Assert.Equal(new string[] { "A", "B" }, names());
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void WishingShowsTheCostOfItsDataReply()
    {
        Server server = TestGame.Start("\"24-22\": { " + Ok + ", \"remainingTime\": 3600, \"time_str\": \"\", \"curNum\": 1, \"maxNum\": 5, \"goldConsume\": 50, \"goldRestore\": 200, \"notice\": [] }");
        try
        {
            TestGame.EnterCity();
            // As MoreActivityController opens the activity it selects.
            ModelManager.GetModel<MoreActivityModel>().selectID = 9;
            ModuleManager.Show("Wishing", UIRoot.list[0].transform, false);

            Shows("Wishing/ActivityDesc/LabelCost", "消耗金判：50");
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void LimitShopShowsTheOfferAndTimeLeftOfItsReply()
    {
        Server server = TestGame.Start("\"25-19\": { " + Ok + ", \"type\": 1, \"buyid\": 3, \"coldtime\": 60 }",
            "XmlBoughtLimit", "<data id=\"3\" name=\"L\" type=\"6,1001,2\" price=\"100\" limit_price=\"60\" />",
            "XmlItemDirect", "<data id=\"1001\" name=\"D\" head_icon=\"d1\" quality=\"2\" />");
        try
        {
            TestGame.EnterCity();
            // As LockDemonTowerModule offers it after a tower run.
            LimitShopPopup.Show(1);

            Shows("LimitShopPopup(Clone)/Goods/Name", "D");
            Shows("LimitShopPopup(Clone)/Description/Time", "[00FF00]領取剩餘時間:00:01:00");
            // Its own close clears the popup's single instance for a later Show.
            TestGame.Click(TestGame.WaitFor("LimitShopPopup(Clone)/Button/Cancel"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

}
