using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The equipment, bag, formation, stone and treasure screens, each opened as the game opens it, with
// a world that gives it two items or more.
[Collection("PlayerLoop")]
public class Screens13bTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";

    [Fact]
    public void EquipListsTheWorldsGearAtOpen()
    {
        Server server = TestGame.Start(
            "\"3-1\": { " + Ok + ", \"itemVO\": [ { \"etid\": 1, \"item_id\": 301, \"level\": 2 }, { \"etid\": 2, \"item_id\": 302, \"level\": 5 } ], \"max\": 100 }",
            "XmlItemArm", "<data id=\"301\" name=\"Sword\" head_icon=\"e1\" quality=\"2\" major_type=\"1\" /><data id=\"302\" name=\"Armour\" head_icon=\"e2\" quality=\"3\" major_type=\"2\" />");
        try
        {
            TestGame.EnterCity();
            ModuleManager.Show("Equip");
            GameObject list = TestGame.WaitFor("Equip/ScrollView/ListContent");
            Func<string[]> names = () => list.GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
            TestGame.RunUntil(() => names().Length == 2);
            Assert.Equal(new string[] { "Armour", "Sword" }, names());
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
