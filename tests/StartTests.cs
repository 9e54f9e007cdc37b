/*
 * Drives the real game scene against the in-process server through TestGame, checking three login
 * paths: a sample-account login that reaches the City, an empty user name that is refused on the
 * client, and registration that logs in with the new account. Each test starts a fresh server and
 * scene and stops them in a finally block, so tests never share a world folder, models or
 * managers.
 */
using System;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in this collection run one at a time, which they need because the scene, the managers and
/// TestGame's world folder are static.
/// </summary>
[Collection("PlayerLoop")]
public class StartTests
{
    private const string AccountWindow = "Login/AccountWindow(Clone)/NormalGame/";

    [Fact]
    public void LoginAndEnterGoThroughLoadToTheCityOfTheWorldsPlayer()
    {
        // Returns only once the Login screen's channel label reads "Local".
        Server server = TestGame.Start();
        try
        {
            GameObject city = TestGame.EnterCity();
            // RunUntil gives up silently after 20 seconds, so the assert below is what fails on a
            // timeout.
            TestGame.RunUntil(() => Array.Exists(city.GetComponentsInChildren<UILabel>(), l => l.text == "Tester"));
            Assert.Contains(city.GetComponentsInChildren<UILabel>(), l => l.text == "Tester");
            Assert.Contains(city.GetComponentsInChildren<NumberSprite>(), n => n.num == "3");
        }
        finally
        {
            // Stopping in finally deletes the world folder and resets the managers even when an
            // assert throws.
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void EmptyUserNameGetsTheGamesMessageAndNoLogin()
    {
        Server server = TestGame.Start();
        try
        {
            TestGame.Click(TestGame.WaitFor("Login/Bottom/AccountButton"));
            // An empty user name with a non-empty password should be caught before any request
            // leaves.
            TestGame.Type(TestGame.WaitFor(AccountWindow + "Login/Form/Username/Input"), "");
            TestGame.Type(TestGame.WaitFor(AccountWindow + "Login/Form/Password/Input"), "secret");
            TestGame.Click(TestGame.WaitFor(AccountWindow + "Login/Login"));

            Assert.Equal("賬號或密碼不能為空!!", TestGame.WaitFor("Alert(Clone)/uiText").GetComponent<UILabel>().text);
            // The world answers every login, so a request sent would have brought a reply by now.
            TestGame.RunUntil(() => false, 1f);
            // Parameter is only set once a login reply arrives, as the registration test waits on
            // it.
            Assert.Null(ModelManager.GetModel<LoginModel>().Parameter);
            // The login form staying active shows the window was not closed.
            Assert.NotNull(TestGame.Find(AccountWindow + "Login"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }

    [Fact]
    public void RegisteringGoesToTheServersPageAndLogsInWithTheNewAccount()
    {
        Server server = TestGame.Start();
        try
        {
            TestGame.Click(TestGame.WaitFor("Login/Bottom/AccountButton"));
            TestGame.Click(TestGame.WaitFor(AccountWindow + "Login/Register"));
            TestGame.Type(TestGame.WaitFor(AccountWindow + "Register/Form/Username/Input"), "newcomer");
            TestGame.Type(TestGame.WaitFor(AccountWindow + "Register/Form/Password1/Input"), "pass");
            TestGame.Type(TestGame.WaitFor(AccountWindow + "Register/Form/Password2/Input"), "pass");
            TestGame.Click(TestGame.WaitFor(AccountWindow + "Register/Register"));

            // The world's register page answers "ok:tester": the game shows the name it sent back,
            // closes the window and logs in with the form's new account.
            Assert.Equal("tester", TestGame.WaitFor("LabelAlert(Clone)/label").GetComponent<UILabel>().text);
            LoginModel model = ModelManager.GetModel<LoginModel>();
            TestGame.RunUntil(() => model.Parameter != null);
            // The account comes from the form, not from the "tester" name the reply carried.
            Assert.Equal("newcomer", model.LoginAccount.username);
            Assert.Null(TestGame.Find("Login/AccountWindow(Clone)"));
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
