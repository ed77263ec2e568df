/*
 * Plays out the end of a battle and the report that follows. StartMatch logs in, hosts a lobby
 * match, adds the peer and waits for the battle; LobbyTests.PickArena and BattleTests helpers do
 * the input. Each test then ends the match a different way: giving up, the peer disconnecting, or
 * losing the last units. AssertReported checks that the backend finished the match and that both
 * players' counts and the client level agree. There is no constructor, so StartMatch does each
 * test's setup and Dispose resets the host.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The end of a match and its report, from a match started through the lobby with the other player.</summary>
public class MatchEndTests : IDisposable
{
    public void Dispose() => EngineHost.Reset();

    /// <summary>
    /// Last throws on an empty match list, unlike the null-tolerant lookup in LobbyTests.
    /// </summary>
    private static Match ServerMatch => Backend.State.Matches.Last();

    /// <summary>
    /// Single fails unless exactly one user has the id.
    /// </summary>
    private static GameServer.Player ServerPlayer(int id) => Backend.State.Users.Single(u => u.UserId == id).Player;

    private static bool InScene(string name) => SceneManager.GetActiveScene().name == name;

    /// <summary>
    /// Logs in, picks arena 1 in the overworld, and lets the other player (user 2, whose commands
    /// the test plays) join the lobby; returns the local army structure once the battle is ready and
    /// the loading screen has opened on it (or, if not to wait, while it still opens).
    /// </summary>
    internal static ArmyStructure StartMatch(out NetworkConnection peer, bool opened = true)
    {
        GameWorld.Start();
        GameWorld.LogIn();
        LobbyTests.PickArena();
        Assert.True(EngineHost.RunUntil(() => ServerMatch.State == Match.Open, 100));
        peer = EngineHost.AddPeer();
        ArmyStructure local = null;
        // The battle is ready once the main game's container has a local army structure and its
        // PlayerInput2 is enabled.
        Assert.True(EngineHost.RunUntil(() => (local = DependenciesContainerMainGame.Instance?.LocalArmyStructure) != null
            && local.GetComponent<PlayerInput2>().enabled, 300));
        // With opened false the condition is already true, so StartMatch returns without waiting
        // for the loading screen to close.
        Assert.True(!opened || EngineHost.RunUntil(() => !LoadScreenActivator.Instance.gameObject.activeSelf, 300));
        ArmyStructure other = BattleTests.Peer(local);
        // The peer's army is found from the local one and issues the command that gives the other
        // player the IronCrusade faction.
        other.CmdCreateGameNetworkController(Faction.IronCrusade, 2);
        return local;
    }

    private static void AssertReported(int matchesPlayedBefore)
    {
        Assert.True(EngineHost.RunUntil(() => InScene("MatchEnd") && !LoadScreenActivator.Instance.IsLoading, 300));
        Assert.Equal(Match.Finished, ServerMatch.State);
        // Player 1 comes in with matchesPlayedBefore matches and gains one; player 2 goes from
        // none to one.
        Assert.Equal(matchesPlayedBefore + 1, ServerPlayer(1).MatchesPlayed);
        Assert.Equal(1, ServerPlayer(2).MatchesPlayed);
        // The level shown to the client must equal the level the backend computes from player 1's
        // data.
        Assert.Equal(Backend.State.LevelOf(ServerPlayer(1)).Number, DependenciesContainer.Instance.User.GetCurrentLevel().playerLevel);
        Assert.False(NetworkServer.active);
    }

    [Fact]
    public void GivingUpSendsTheResourcesFinishesTheMatchForBothAndLoadsTheEndScreen()
    {
        StartMatch(out _);
        // The scrap set here is the amount sent with the give-up and must show as player 1's scrap
        // on the backend.
        DependenciesContainer.Instance.PlayerDataModel.Scrap = 123;

        UIInput.Click(GameObject.Find("GiveUp"));
        Assert.Equal("Give Up?", GameWorld.Find<Text>("PopUpTitle").text);
        UIInput.Click(GameObject.Find("Proceed"));

        AssertReported(4);
        Assert.False(DependenciesContainer.Instance.PlayerDataModel.IsWinner);
        Assert.Equal(123, ServerPlayer(1).Scrap);
        Assert.Equal(Faction.IronCrusade, DependenciesContainer.Instance.PlayerDataModel.FactionP2);
    }

    [Fact]
    public void WhenTheOtherPlayerLeavesTheMatchIsWonAndTheXpEarnedRaisesTheLevel()
    {
        ArmyStructure local = StartMatch(out NetworkConnection peer);
        local.AddXP(400);

        EngineHost.DisconnectPeer(peer);

        AssertReported(4);
        Assert.True(DependenciesContainer.Instance.PlayerDataModel.IsWinner);
        // 520 is the XP the backend expects after this match, and with it the player reaches level
        // 3.
        Assert.Equal(520, ServerPlayer(1).Xp);
        Assert.Equal(3, DependenciesContainer.Instance.User.GetCurrentLevel().playerLevel);

        UIInput.Click(GameObject.Find("Continue"));
        Assert.True(EngineHost.RunUntil(() => InScene("OverWorld") && !LoadScreenActivator.Instance.IsLoading, 300));
    }

    [Fact]
    public void WhenTheOtherPlayerLeavesWhileTheLoadingScreenStillOpensTheMatchIsWonAllTheSame()
    {
        StartMatch(out NetworkConnection peer, opened: false);
        // Fifteen frames in, the loading screen is still open when the peer drops.
        EngineHost.Frames(15);
        Assert.True(LoadScreenActivator.Instance.gameObject.activeSelf);

        EngineHost.DisconnectPeer(peer);

        AssertReported(4);
        Assert.True(DependenciesContainer.Instance.PlayerDataModel.IsWinner);
    }

    [Fact]
    public void LosingTheLastSquadWithTooLittleScrapToPlaceAnotherEndsTheMatchTheHeroDeadFirst()
    {
        ArmyStructure local = StartMatch(out _);
        foreach (string button in new[] { "ArmyButton0", "ArmyButton1" })
        {
            BattleTests.TapDock(button);
            // Each dock button places a squad on the first valid field within two steps of the
            // constructor.
            BattleTests.Tap(FieldGroup.Instance.GetFields(local.Constructor.CurrentField, 2).First(f => f.IsValidDestination(false)));
        }
        // No scrap is left, so no further squad can be placed.
        DependenciesContainer.Instance.PlayerDataModel.Scrap = 0;

        local.Hero.Die();
        EngineHost.Frames(3);
        // After the hero dies with squads left, the server is still running, so the match has not
        // ended.
        Assert.True(NetworkServer.active);
        local.Armies[1].Die();

        AssertReported(4);
        Assert.False(DependenciesContainer.Instance.PlayerDataModel.IsWinner);
    }
}
