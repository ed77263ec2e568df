using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Log-in, the profile and the calls to the backend stand-in.</summary>
public class BackendTests : IDisposable
{
    public BackendTests() => GameWorld.Start();

    public void Dispose() => EngineHost.Reset();

    [Fact]
    public void LogInStoresTheTokenAndKeyLoadsTheProfileAndGoesToTheOverworld()
    {
        GameWorld.LogIn();

        DependenciesContainer container = DependenciesContainer.Instance;
        // The token is kept with its Bearer scheme prefix, and the signing key given out at log-in
        // is stored with the credentials as 32 bytes.
        Assert.StartsWith("Bearer ", container.ServerAPI.BearerToken);
        Assert.Equal(32, container.User.UserReposetory.LoadUserCredentials().SigningKey.Length);
        Assert.Equal(500, container.PlayerDataModel.Uranium);
        Assert.Equal(Faction.IronCrusade, container.PlayerDataModel.faction);
        Assert.Equal(2, container.User.GetCurrentLevel().playerLevel);
    }

    [Fact]
    public void AWrongPasswordShowsTheFailureAndStaysOnTheLogInScreen()
    {
        GameWorld.TypeAndLogIn("playtester2", "wrong");
        // Ten frames give the refused reply time to come back and the pop-up time to open before
        // the checks run.
        EngineHost.Frames(10);

        Assert.Equal("LogIn", SceneManager.GetActiveScene().name);
        Assert.Equal("Log in failed", GameWorld.Find<Text>("PopUpTitle").text);
        // A failed log-in stores no token, so the bearer token stays the empty string.
        Assert.Equal("", DependenciesContainer.Instance.ServerAPI.BearerToken);
    }

    [Fact]
    public void APlayTestedSceneLogsInTheMockUser()
    {
        // Starting straight in OverWorld skips the log-in screen, as a play-tested scene does;
        // mock mode is then expected to log playtester2 in by itself within three frames.
        GameWorld.Start("OverWorld");
        EngineHost.Frames(3);

        Assert.True(DependenciesContainer.Instance.MockMode);
        Assert.StartsWith("Bearer ", DependenciesContainer.Instance.ServerAPI.BearerToken);
        Assert.Equal("playtester2", DependenciesContainer.Instance.UserDataModel.UserName);
        Assert.Equal("300", GameWorld.Find<TMPro.TextMeshProUGUI>("fuelText").text);
    }

    [Fact]
    public void ResetPasswordTellsThatTheBackendHasNone()
    {
        // No log-in comes first, so the click lands on the log-in screen that the constructor
        // opened.
        UIInput.Click(GameObject.Find("ResetPassword"));

        Assert.Equal("Reset password", GameWorld.Find<Text>("PopUpTitle").text);
    }

    [Fact]
    public void RegisterCreatesTheUserAndGivesAToken()
    {
        string token = null;
        var request = new RegisterRequest { userName = "newcomer", email = "newcomer@example.com", password = "secret" };
        // Register is called on the service directly. The token from the reply is captured, and
        // failures only go to Debug.Log, so a failed registration shows up as a null token.
        DependenciesContainer.Instance.UserDataService.Register(request, reply => token = reply.token, Debug.Log);
        EngineHost.Frames(2);
        Assert.NotNull(token);

        // The new account then has to work through the normal log-in screen, and the wait succeeds
        // only once OverWorld is the active scene.
        GameWorld.TypeAndLogIn("newcomer", "secret");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "OverWorld"));
    }

    [Fact]
    public void TheProfilePanelShowsNameFactionTitleAndPrestige()
    {
        GameWorld.LogIn();
        UIInput.Click(GameObject.Find("Profile"));
        EngineHost.Frames(2);

        Assert.Equal("playtester2", GameWorld.Find<Text>("PlayerName").text);
        Assert.Equal("Elite", GameWorld.Find<TMPro.TextMeshProUGUI>("EliteTitle").text);
        // The hero icon is tinted with the primary colour of the player's faction.
        Assert.Equal(DependenciesContainer.Instance.FactionsData.GetFactionData(Faction.IronCrusade).PrimaryColor, GameWorld.Find<Image>("HeroIcon").color);
        Assert.Equal("4/15", GameWorld.Find<Text>("arenaPlayedText").text);
        Assert.Equal("400", GameWorld.Find<TMPro.TextMeshProUGUI>("scrapText").text);
    }

    [Fact]
    public void TheBackendTestCallsLogEachReply()
    {
        GameWorld.LogIn();
        // Clearing the log makes its first entries the output of TestAll's calls, in order.
        EngineHost.Log.Clear();

        TestAllCalls.TestAll();
        EngineHost.Frames(2);

        Assert.Equal(new[] { "ArenaDataModel", "ArmyDataModel[]", "ArmyDataModel", "ArmyDataModel", "succes" }, EngineHost.Log.GetRange(0, 5));
        // Army 1 was killed by the call before, so adding units to it is refused.
        Assert.StartsWith("HTTP/1.1 404", EngineHost.Log[5]);
    }

    [Fact]
    public void ASignedRequestIsAcceptedWithTheUsersKey()
    {
        GameWorld.LogIn();
        PlayerDataService players = DependenciesContainer.Instance.PlayerDataService;
        string outcome = null;

        // The success callback records the scrap the backend sent back, and the failure callback
        // records the message instead. A refused signature therefore makes the assertion print the
        // error text.
        players.UpdateResources(1, 2, 3, player => outcome = "scrap " + player.Scrap, message => outcome = message);
        EngineHost.Frames(2);
        Assert.Equal("scrap 1", outcome);
    }

    [Fact]
    public void ABattleRequestSignsItsMatchAndEachArmy()
    {
        var request = new CreateBattleRequest { matchId = 4, armyIds = new[] { 7, 9 } };

        // The hash lists the match id and then every army id in order, joined by commas.
        Assert.Equal("4,7,9", request.GetHash());
    }
}
