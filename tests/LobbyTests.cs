/*
 * Plays the arena lobby end to end by stepping the engine through EngineHost and checking
 * Backend.State's match list, the active scene and UNet's NetworkServer and NetworkClient flags.
 * Each test reaches the lobby through PickArena, which MatchEndTests also calls. EngineHost adds
 * or drops peers to play the other player's side. The constructor and Dispose bracket every test,
 * so no test depends on another's scenes, matches or network state.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The arena lobby: hosting, joining, retrying and leaving, against the backend and UNet stand-ins.</summary>
public class LobbyTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every fact, so each test begins from a freshly started world
    /// with the player already logged in.
    /// </summary>
    public LobbyTests()
    {
        GameWorld.Start();
        GameWorld.LogIn();
    }

    /// <summary>
    /// Runs after every fact; resetting the host lets the next test's constructor start again from
    /// scratch.
    /// </summary>
    public void Dispose() => EngineHost.Reset();

    /// <summary>
    /// The most recently added backend match, or null while the list is empty, which is why callers
    /// reach its State through ?.
    /// </summary>
    private static Match LastMatch => Backend.State.Matches.LastOrDefault();

    private static bool InScene(string name) => SceneManager.GetActiveScene().name == name;

    /// <summary>The sizes of the matchmaker's matches of this name.</summary>
    private static int[] Listed(string name)
    {
        int[] sizes = null;
        // Asks UNet's matchmaker for the first page of up to ten matches whose name matches,
        // private ones filtered out. The sizes are read as soon as ListMatches returns, so they
        // are there only if the callback has already run by then; otherwise Listed returns null.
        // Each call adds a new "Lister" GameObject.
        new GameObject("Lister").AddComponent<NetworkMatch>().ListMatches(0, 10, name, true, 0, 0, (success, info, matches) => sizes = matches.Select(m => m.currentSize).ToArray());
        return sizes;
    }

    /// <summary>In the overworld, taps the region and then its first arena.</summary>
    public static void PickArena()
    {
        EngineHost.Tap(new Vector2(540f, 960f));
        // Three frames pass between the taps so the second tap lands on the view the first one
        // opened.
        EngineHost.Frames(3);
        EngineHost.Tap(new Vector2(156f, 960f));
        // Fails the calling test, including the MatchEndTests setup, unless ArenaLobby becomes
        // active within RunUntil's bound of 100.
        Assert.True(EngineHost.RunUntil(() => InScene("ArenaLobby"), 100));
    }

    [Fact]
    public void TheHostOpensANewMatchAndStartsItWhenThePeerIsReady()
    {
        PickArena();
        // An open backend match together with an active NetworkServer means this player is the
        // host.
        Assert.True(EngineHost.RunUntil(() => LastMatch?.State == Match.Open, 100));
        Assert.True(NetworkServer.active);

        // The peer joining is what starts the match: the scene switches to MainScene and the
        // backend marks the match Started.
        EngineHost.AddPeer();

        Assert.True(EngineHost.RunUntil(() => InScene("MainScene"), 100));
        Assert.Equal(Match.Started, LastMatch.State);
    }

    [Fact]
    public void TheHostMatchmakesAgainWhenThePeerDropsOrTheServerWillNotStartTheMatch()
    {
        PickArena();
        Assert.True(EngineHost.RunUntil(() => LastMatch?.State == Match.Open, 100));
        // Kept so the wait below can tell the replacement match apart from this one.
        Match first = LastMatch;

        // The peer connects and drops at once; the host must remove its open match from the
        // backend and open a new one.
        EngineHost.DisconnectPeer(EngineHost.AddPeer());
        Assert.True(EngineHost.RunUntil(() => LastMatch != first && LastMatch.State == Match.Open, 300));
        Assert.DoesNotContain(first, Backend.State.Matches);

        Match second = LastMatch;
        // With the second match gone from the backend, the peer joining must not start a battle;
        // the lobby is expected to open a third match and stay in ArenaLobby.
        Backend.State.Matches.Remove(second);
        EngineHost.AddPeer();
        Assert.True(EngineHost.RunUntil(() => LastMatch != second && LastMatch?.State == Match.Open, 300));
        Assert.True(InScene("ArenaLobby"));
    }

    [Fact]
    public void AnOpenMatchIsListedAndJoinedAsClientAndKept()
    {
        // Users[1] is the other player; the backend match 77 is open with them already in it, and
        // PeerCreatesMatch names the matchmaker's match "77" with room for 2, tying the two
        // together.
        var opponent = Backend.State.Users[1];
        var open = new Match { Id = 77, ArenaId = 1, State = Match.Open, MaxPlayers = 2 };
        open.Players.Add(new IdAndName { Id = opponent.UserId, Name = opponent.UserName });
        Backend.State.Matches.Add(open);
        EngineHost.PeerCreatesMatch("77", 2);

        PickArena();

        Assert.True(EngineHost.RunUntil(() => NetworkClient.active, 100));
        // Joining as client adds this player to the backend match, so it holds both players.
        Assert.Equal(2, open.Players.Count);
        // After 300 more frames the client is still connected and the match is still in the
        // backend, so joining did not tear it down.
        EngineHost.Frames(300);
        Assert.True(NetworkClient.active);
        Assert.Contains(open, Backend.State.Matches);
    }

    [Fact]
    public void TheRetryPopUpRestartsTheMatchEvenWithTheRetriesSpentOrReturnsToTheOverworld()
    {
        PickArena();
        // Setting the private matchRetries field to 1 makes the lobby reach the retry pop-up
        // early; the wait bound of 2000 is much longer than the others.
        SceneBuilder.Set(GameWorld.Find<ArenaLobbyController>("ArenaLobby"), "matchRetries", 1);
        Assert.True(EngineHost.RunUntil(() => PopUpHandler.Instance.PopupActive, 2000));
        Match first = LastMatch;

        // Proceed restarts matchmaking: the first match leaves the backend and the pop-up opens
        // again.
        UIInput.Click(GameObject.Find("Proceed"));
        Assert.True(EngineHost.RunUntil(() => !Backend.State.Matches.Contains(first) && PopUpHandler.Instance.PopupActive, 300));
        // The arenas list is emptied before the second Proceed; the pop-up is still expected to
        // come back, and only Cancel loads OverWorld.
        Backend.State.Arenas.Clear();
        UIInput.Click(GameObject.Find("Proceed"));

        Assert.True(EngineHost.RunUntil(() => PopUpHandler.Instance.PopupActive, 300));
        UIInput.Click(GameObject.Find("Cancel"));
        Assert.True(EngineHost.RunUntil(() => InScene("OverWorld"), 300));
    }

    [Fact]
    public void TheExitButtonStopsTheNetworkAndLoadsTheOverworld()
    {
        PickArena();
        Assert.True(EngineHost.RunUntil(() => LastMatch?.State == Match.Open, 100));

        UIInput.Click(GameObject.Find("Exit"));
        // Two frames are enough for the exit to switch scenes and stop the server.
        EngineHost.Frames(2);

        Assert.True(InScene("OverWorld"));
        Assert.False(NetworkServer.active);
    }

    [Fact]
    public void AJoinedClientChecksItsMatchEvenAfterARestartWhileNoCheckRan()
    {
        PickArena();
        Assert.True(EngineHost.RunUntil(() => LastMatch?.State == Match.Open, 100));
        // The peer drops while this player hosts, so matchmaking restarts with no check running;
        // the restart then joins the other player's open match as client.
        EngineHost.DisconnectPeer(EngineHost.AddPeer());
        var opponent = Backend.State.Users[1];
        var open = new Match { Id = 77, ArenaId = 1, State = Match.Open, MaxPlayers = 2 };
        open.Players.Add(new IdAndName { Id = opponent.UserId, Name = opponent.UserName });
        Backend.State.Matches.Add(open);
        MatchInfo peerMatch = EngineHost.PeerCreatesMatch("77", 2);
        // Waits until the matchmaker lists exactly one match named "77" whose current size is 2,
        // which shows this player has joined it as client.
        Assert.True(EngineHost.RunUntil(() => Listed("77").SequenceEqual(new[] { 2 }), 300));

        // The other player's matchmaker match goes away: the client's check finds it gone and
        // matchmakes again, giving up the data server match.
        CustomNetworkManager.Instance.matchMaker.DestroyMatch(peerMatch.networkId, 0, (success, info) => { });
        // The client gives up the backend match 77 once its check finds the matchmaker match gone;
        // the bound is 600 frames.
        Assert.True(EngineHost.RunUntil(() => !Backend.State.Matches.Contains(open), 600));
    }

    [Fact]
    public void LeavingAHostedMatchDropsItAsHostAndIsReadyWithOneRetryLeft()
    {
        PickArena();
        Assert.True(EngineHost.RunUntil(() => LastMatch?.State == Match.Open, 100));
        Match hosted = LastMatch;
        var lobby = GameWorld.Find<ArenaLobbyController>("ArenaLobby");
        // One retry is left before leaving.
        SceneBuilder.Set(lobby, "matchRetries", 1);
        // The other player has joined the matchmaker's match.
        NetworkMatch matchMaker = CustomNetworkManager.Instance.matchMaker;
        // Joins the hosted match through the shared matchmaker as a second player; matches[0] is
        // the hosted match found by its id.
        matchMaker.ListMatches(0, 10, hosted.Id.ToString(), true, 0, 0,
            (success, info, matches) => matchMaker.JoinMatch(matches[0].networkId, "", "", "", 0, 0, (joined, joinInfo, match) => { }));

        bool ready = false;
        // LeaveMatch signals through its callback when the lobby is ready again; the test waits
        // for that flag.
        lobby.LeaveMatch(() => ready = true);

        Assert.True(EngineHost.RunUntil(() => ready, 300));
        Assert.DoesNotContain(hosted, Backend.State.Matches);
        // An empty, non-null result shows the listing ran and found no matchmaker match under the
        // hosted id.
        Assert.Empty(Listed(hosted.Id.ToString()));
    }

    [Fact]
    public void TheArenaNetworkManagerJoiningAMatchAsClientInitsOnceConnected()
    {
        EngineHost.PeerCreatesMatch("AlphaMatch", 2);
        bool inited = false;

        // The manager is built on a bare GameObject outside any lobby and told to join as client;
        // its callback marks that it finished initialising.
        new GameObject("ArenaNetwork").AddComponent<ArenaNetworkManager>().Init(GameMode.Client, () => inited = true);

        // The client must be connected and initialised within a bound of 10.
        Assert.True(EngineHost.RunUntil(() => inited, 10));
        Assert.True(NetworkClient.active);
    }
}
