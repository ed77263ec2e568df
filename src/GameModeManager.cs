/*
 * Ends a battle. It records the result in the shared player data, stops networking, sends the
 * resource update and the match-finish request, and then loads the next scene. Giving up goes
 * through a confirmation popup and marks the player as the loser.
 */
using UnityEngine;

public class GameModeManager : MonoBehaviour
{
    [SerializeField] private FieldGroup fieldGroup;

    private MainGameAudioController audioController;

    private void Awake()
    {
        // Initializes the field group in Awake, ahead of any Start methods.
        fieldGroup.Init();
        audioController = DependenciesContainerMainGame.Instance.AudioController;
    }

    private void ButtonAction()
    {
        DependenciesContainer.Instance.SceneAsyncChanger.ChangeNextSceneInt(5);
        DependenciesContainer.Instance.SceneAsyncChanger.LoadSceneWithAll();
    }

    public void LeaveGamePopup()
    {
        // Confirming runs leaveGame; cancelling only plays the cancel sound.
        PopUpHandler.Instance.Accept(leaveGame, audioController.LeaveCancel, true, "Give Up?", "Are you sure you want to give up this battle?");
    }

    private void leaveGame()
    {
        DependenciesContainer.Instance.PlayerDataModel.IsWinner = false;
        // With no arguments this resolves to the parameterless overload, so the false set above
        // stays.
        ExitGame();
    }

    /// <summary>
    /// Sets the result first. The call below binds to the parameterless overload, because C#
    /// prefers a candidate that needs no default argument.
    /// </summary>
    public void ExitGame(bool isWinner = true)
    {
        DependenciesContainer.Instance.PlayerDataModel.IsWinner = isWinner;

        ExitGame();
    }

    public void ExitGame()
    {
        CustomNetworkManager.Instance.ForceStop();

        audioController.LeaveConfirm();

        DependenciesContainer dependtenciesContainer = DependenciesContainer.Instance;

        ArmyStructure armyStructure = DependenciesContainerMainGame.Instance.LocalArmyStructure;
        PlayerDataModel data = dependtenciesContainer.PlayerDataModel;
        // Enemy faction and XP are copied into the shared player model before it is sent.
        DependenciesContainer.Instance.PlayerDataModel.FactionP2 = armyStructure.EnemyFaction;
        DependenciesContainer.Instance.PlayerDataModel.ExpGained = armyStructure.XpGained;

        int myId = dependtenciesContainer.User.PlayerDataModel.playerId;

        // Runs asynchronously. On success only Scrap, Fuel and Uranium of the returned model are
        // copied back into the shared one, and a failure is only logged. The scene change below
        // does not wait for either callback.
        dependtenciesContainer.PlayerDataService.UpdateResources(data,
                (PlayerDataModel newDataModel) =>
                {
                    OnUpdateResourcesSuccess(data, newDataModel);
                },
                OnUpdateResourcesfailure);

        // Slot 0 is this player, slot 1 the enemy.
        FinishMatchPlayer[] finishPlayers = new FinishMatchPlayer[2];

        finishPlayers[0] = new FinishMatchPlayer { playerId = armyStructure.MyPlayerId, xpEarned = armyStructure.XpGained };
        if (armyStructure.EnemyArmyStructure != null)
        {
            // Without an enemy structure, slot 1 stays null in the request.
            finishPlayers[1] = new FinishMatchPlayer { playerId = armyStructure.EnemyArmyStructure.MyPlayerId, xpEarned = armyStructure.EnemyArmyStructure.XpGained };
        }

        FinishMatchRequest finishMatchRequest = new FinishMatchRequest { id = dependtenciesContainer.MatchDataService.ActiveMatchId, players = finishPlayers };
        dependtenciesContainer.MatchDataService.FinishMatch(finishMatchRequest);

        dependtenciesContainer.SceneAsyncChanger.ChangeNextSceneInt(8);
        dependtenciesContainer.SceneAsyncChanger.LoadSceneWithAll();
    }

    private void OnUpdateResourcesSuccess(PlayerDataModel oldDataModel, PlayerDataModel newDataModel)
    {
        oldDataModel.Scrap = newDataModel.Scrap;
        oldDataModel.Fuel = newDataModel.Fuel;
        oldDataModel.Uranium = newDataModel.Uranium;
    }

    private void OnUpdateResourcesfailure(string message)
    {
        Debug.LogError("Failed updating resources: " + message);
    }
}
