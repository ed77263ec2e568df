/*
 * Exercises the overworld globe in a logged-in game world. Each test taps or clicks the UI and
 * steps engine frames. It then checks the zoom level, arena names, the selected arena or the
 * backend's matches. The continent tests first put a canned arena answer on the server API. They
 * then wait on the loading screen and the match list, each within a limit. Dispose resets the
 * engine host so no scene or singleton leaks into the next test.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The overworld's globe: regions, arenas and the continent selector.</summary>
public class OverWorldTests : IDisposable
{
    public OverWorldTests()
    {
        // Every test runs after both calls, so player data and the overworld scene are in place.
        GameWorld.Start();
        GameWorld.LogIn();
    }

    public void Dispose() => EngineHost.Reset();

    [Fact]
    public void TappingARegionZoomsToItsArenasAndBackOut()
    {
        var world = GameWorld.Find<OverWorldController>("OverWorld");
        // The tap is followed by three frames so the zoom can settle before the region's arenas
        // are read.
        EngineHost.Tap(new Vector2(540f, 960f));
        EngineHost.Frames(3);

        Assert.Equal(OverWorldZoomLevel.Region, world.ZoomLevel);
        Assert.Equal("North1", GameWorld.Find<Arena>("Arena1").ArenaName);
        // At region zoom the Earth object is absent, so Find returns null; zooming out must bring
        // it back.
        Assert.Null(GameObject.Find("Earth"));

        UIInput.Click(GameObject.Find("ZoomOut"));
        EngineHost.Frames(2);
        Assert.Equal(OverWorldZoomLevel.Planet, world.ZoomLevel);
        Assert.NotNull(GameObject.Find("Earth"));
    }

    [Fact]
    public void TheContinentSelectorFetchesTheArenaTurnsTheGlobeToItAndOpensItsLobby()
    {
        SceneBuilder.Set(DependenciesContainer.Instance.ServerAPI, "mockArena2P", 0); // the play-test arena is none on the server
        UIInput.Click(GameObject.Find("Continent0"));

        Assert.True(DependenciesContainer.Instance.ArenaIsSet);
        Assert.Equal(1, DependenciesContainer.Instance.SelectedArena.arenaId);
        // The globe's rotation is only read once loading has started; by then its y angle must be
        // 90, compared to one decimal place.
        Assert.True(EngineHost.RunUntil(() => LoadScreenActivator.Instance.IsLoading, 2000));
        Assert.Equal(90f, GameObject.Find("Earth").transform.rotation.eulerAngles.y, 1);
        // LastOrDefault with ?. keeps the condition false, instead of throwing, while the backend
        // has no match yet.
        Assert.True(EngineHost.RunUntil(() => GameServer.Backend.State.Matches.LastOrDefault()?.State == GameServer.Match.Open, 600));
        Assert.Equal(1, GameServer.Backend.State.Matches.Last().ArenaId);
    }

    [Fact]
    public void TheContinentSelectorTurnsATiltedGlobeToTheRegionToo()
    {
        SceneBuilder.Set(DependenciesContainer.Instance.ServerAPI, "mockArena2P", 0);
        // Tilting the overworld 23 degrees about z checks that the turn happens in Earth's local
        // space: localRotation must still land within 1 degree of 90 about y.
        GameObject.Find("OverWorld").transform.rotation = Quaternion.Euler(0f, 0f, 23f);
        UIInput.Click(GameObject.Find("Continent0"));

        Assert.True(EngineHost.RunUntil(() => LoadScreenActivator.Instance.IsLoading, 2000));
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), GameObject.Find("Earth").transform.localRotation) < 1f);
    }

    [Fact]
    public void TheResourceBarAndProfileStatsLetGoOfThePlayerWhenTheOverworldCloses()
    {
        UIInput.Click(GameObject.Find("Profile"));
        EngineHost.Frames(2);
        PlayerDataModel player = DependenciesContainer.Instance.PlayerDataModel;
        // Scene 3 replaces the overworld, destroying its UI objects while the player model lives
        // on.
        GameWorld.ChangeScene(3);

        foreach (string change in new[] { "OnChangeFuel", "OnChangeScrap", "OnChangeUranium", "OnChangeMatchesPlayed" })
        {
            // The events are read from non-public instance fields by reflection; an event with no
            // subscribers is null and counts as an empty list.
            var handlers = (Delegate)typeof(PlayerDataModel).GetField(change, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player);
            // Unity's overloaded == makes a destroyed object equal null, which is how a handler
            // left on a closed screen is found.
            Assert.DoesNotContain(handlers?.GetInvocationList() ?? new Delegate[0], d => d.Target is UnityEngine.Object o && o == null);
        }
    }

    [Fact]
    public void TappingAnArenaStoresItAsTheCurrentArenaAndLoadsTheLobby()
    {
        // The shared helper taps an arena; afterwards the stored current arena must be North0.
        LobbyTests.PickArena();

        Assert.Equal("North0", CurrentArena.Instance.ArenaName);
    }
}
