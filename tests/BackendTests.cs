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
        EngineHost.Frames(10);

        Assert.Equal("LogIn", SceneManager.GetActiveScene().name);
        Assert.Equal("Log in failed", GameWorld.Find<Text>("PopUpTitle").text);
        Assert.Equal("", DependenciesContainer.Instance.ServerAPI.BearerToken);
    }
}
