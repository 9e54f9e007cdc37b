using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// Scripts that a prefab of the table places: each does its part on the screen that holds it.
[Collection("PlayerLoop")]
public class UnplacedTests
{
    private const string Ok = "\"actionResult\": { \"status\": 0, \"result\": 1, \"msg\": \"\" }";
    private const string Module = "City/anchorModule/";

    [Fact]
    public void DiaodaAttackAsksTheDiaodaBattleForAutoAttack()
    {
        Server server = TestGame.Start("\"18-1\": { " + Ok + ", \"bossInfo\": { \"open_flag\": 1, \"boss_hp\": 500, \"max_boss_hp\": 1000, \"left_time\": 600, \"time_list\": \"12:00-12:30\", "
            + "\"consume\": [ { \"type\": 1, \"num\": 10 }, { \"type\": 2, \"num\": 20 } ], \"self_hurt\": [100, 1], \"last_win_name\": { }, \"boss_id\": 1, \"level\": 10, \"auto_attack\": 0 } }");
        try
        {
            TestGame.EnterCity();
            GameObject city = TestGame.WaitFor("City");
            TestGame.RunUntil(() => ModuleManager.City == city);
            ModuleManager.Show("Diaoda");
            UILabel name = TestGame.WaitFor(Module + "Diaoda/Border/Button/LabelBossName").GetComponent<UILabel>();
            TestGame.RunUntil(() => name.text == "少俠");
            // As BossBattle, whose controller it extends, it opens with its finish reward hidden.
            Assert.Null(TestGame.Find(Module + "Diaoda/BossBattleFinish"));
            // The attack panel opens from the bottom's attack button, then its auto button is pressed.
            TestGame.Click(TestGame.WaitFor(Module + "Diaoda/Bottom/BtnAttack"));
            GameObject auto = TestGame.WaitFor(Module + "Diaoda/Bottom/Attack/btnAutoAttack");
            TestGame.RunUntil(() => false, 0.2f);
            TestGame.Click(auto);
            TestGame.RunUntil(() => server.Received.Any(r => r.StartsWith("18-6 ")));
            Assert.Contains(server.Received, r => r.StartsWith("18-6 "));
            Assert.DoesNotContain(server.Received, r => r.StartsWith("17-6 "));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
