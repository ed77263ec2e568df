/*
 * Drives the hangar's screen states and the army data behind them. ChangeState asks the current
 * state for a transition time and calls MoveToState on the target. It then either switches at once
 * or goes through the Transition state, which is told the real target and the delay. Saving an
 * edit or building a blueprint sends a request to the army data service. On success, KillAndBuild
 * destroys the current army, asks the service to kill it, builds the returned army at its slot's
 * position and moves to CloseUp.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(HangarArmyStructure))]
public class HangarStateMachine : StateMachine<HangarStateType, HangarState>
{
    private BuildInspectAudioController audioController;
    private HangarArmyStructure hangarArmyStructure;
    /// <summary>
    /// Hangar area index; the save and blueprint paths shift it down by one at BruutArmyIdx and
    /// above.
    /// </summary>
    private int currentAreaIdx;
    /// <summary>
    /// Index into Armies of the army being edited; CurrentArmyExists, the saves and the builds all
    /// use it.
    /// </summary>
    private int currentArmyIndex;
    private HangarArmy[] armies;

    public int CurrentAreaIdx
    {
        get { return currentAreaIdx; }
        set { currentAreaIdx = value; }
    }

    public int CurrentArmyIdx
    {
        get { return currentArmyIndex; }
        set { currentArmyIndex = value; }
    }

    public HangarArmy[] Armies
    {
        get { return armies; }
        set { armies = value; }
    }

    /// <summary>
    /// Taken from the Overview state; slot indices from the army data select a position here.
    /// </summary>
    public Transform[] UnitPositions
    {
        get
        {
            return ((OverviewHangarState) States[HangarStateType.Overview]).UnitPositions;
        }
    }

    public BuildInspectAudioController AudioController
    {
        get
        {
            return audioController;
        }
    }

    public HangarArmyStructure HangarArmyStructure
    {
        get { return hangarArmyStructure; }
    }

    public bool CurrentArmyExists
    {
        get { return Armies[CurrentArmyIdx] != null; }
    }

    /// <summary>
    /// Active unit of the Build state; the blueprint state places its clone at this unit's
    /// transform.
    /// </summary>
    public UnitPartContainer ActiveUnit
    {
        get { return ((BuildHangarState) States[HangarStateType.Build]).ActiveUnit; }
    }

    public Transform ActiveUnitTransform
    {
        get
        {
            return ActiveUnit.transform;
        }
    }
    
    /// <summary>
    /// Registers every HangarState among the container's children, inactive ones included.
    /// </summary>
    private void Awake()
    {
        audioController = DependenciesContainerHangar.Instance.HangarAudioController;

        hangarArmyStructure = GetComponent<HangarArmyStructure>();

        Init(StateContainer.GetComponentsInChildren<HangarState>(true));

        audioController.SetArmySize(CalculateUnitAmount());
    }

    private void Start()
    {
        SetState(startState);

        // Once the unit parts finish loading, the machine moves to Overview.
        DependenciesContainer.Instance.UnitPartsInterpeter.OnUnitsPartsLoaded += () => ChangeState(HangarStateType.Overview);
    }

    private int CalculateUnitAmount()
    {
        return 0;
    }

    /// <summary>
    /// Integer overload for UI events; the number is cast straight to HangarStateType.
    /// </summary>
    public void ChangeState(int newStateNumber)
    {
        ChangeState((HangarStateType) newStateNumber);
    }

    public void ChangeState(HangarStateType newState)
    {
        float transitionTime = CurrentState.GetTransitionTime(newState);

        // A delayed switch runs the target's MoveToState at the start of the delay; a change made
        // from the Transition state skips that call.
        if (CurrentStateName != HangarStateType.Transition)
        {
            States[newState].MoveToState(CurrentStateName);
        }

        // Example: Blueprint to CloseUp returns 4.5, so the change goes through Transition with a
        // 4.5 second delay; a time of 0 switches at once.
        if (transitionTime > 0.01f)
        {
            ChangeStateDelayed(newState, transitionTime);
        }
        else
        {
            SetState(newState);
        }
    }

    public void ChangeStateDelayed(HangarStateType newState, float delay)
    {
        ((TransitionHangarState) States[HangarStateType.Transition]).SetNextState(newState,delay);
        ChangeState(HangarStateType.Transition);
    }

    /// <summary>
    /// Writes the new part ids into the army's data model, then asks the service for a new army in
    /// the same slot. On success, KillAndBuild replaces the current army.
    /// </summary>
    public void SaveEditArmy(int[] unitPartIds, int weight)
    {
        ArmyDataModel armyDataModel = Armies[CurrentArmyIdx].ArmyDataModel;

        int oldArmyId = armyDataModel.id;

        armyDataModel.unitPartIds = unitPartIds;

        HangarArmy oldArmy = Armies[CurrentArmyIdx];

        // Area indices at or above BruutArmyIdx (4) are shifted down by one. Example: area 5
        // becomes slot 4 and reads SquadSize[3], while area 2 stays 2 and reads SquadSize[1].
        int areaIndex = CurrentAreaIdx;
        if(areaIndex >= MainHangarState.BruutArmyIdx) {
            areaIndex--;
        }

        // unitCount is the slot's squad size divided by the unit weight in integer division; a
        // squad size of 10 and a weight of 3 give 3 units. The unit type comes from the old army's
        // first unit.
        CreateArmyRequest armyRequestModel = new CreateArmyRequest
        {
            slot = areaIndex,
            unitCount = DependenciesContainer.Instance.User.GetCurrentLevel().SquadSize[areaIndex-1] / weight,
            unitPartIds = unitPartIds,
            unitType = oldArmy.Units[0].UnitName
        };

        DependenciesContainer.Instance.ArmyDataService.CreateArmy(armyRequestModel, KillAndBuild, CreateArmyFailure);
    }

    /// <summary>
    /// Does nothing without a current army. Otherwise it destroys the army's object locally and
    /// asks the service to kill the army by id, logging any failure.
    /// </summary>
    public void KillCurrentArmy()
    {
        if (!CurrentArmyExists)
        {
            return;
        }

        Destroy(Armies[CurrentArmyIdx].gameObject);
        DependenciesContainer.Instance.ArmyDataService.KillArmy(
            Armies[CurrentArmyIdx].ArmyDataModel.id,
            delegate { },
            delegate (string m) { Debug.LogError("Couldn't kill the old army: " + m); });
    }

    public void SaveBlueprintUnit(UnitPartContainer unitPartContainer)
    {
        BuildHangarState buildHangarState = (BuildHangarState)States[HangarStateType.Build];
        buildHangarState.SaveBlueprintUnit(unitPartContainer);
    }

    /// <summary>
    /// The unit count starts at 1 and is read from the existing army if there is one. It is then
    /// recomputed from the squad size and the active unit's weight. The request uses CurrentArmyIdx
    /// as its slot.
    /// </summary>
    public void BuildBlueprint(int blueprintID, UnitType unitType)
    {
        int unitCount = 1;

        if (Armies[CurrentArmyIdx] != null)
        {
            unitCount = Armies[CurrentArmyIdx].ArmyDataModel.unitCount;
            int oldArmyId = Armies[CurrentArmyIdx].ArmyDataModel.id;
        }

        int areaIndex = CurrentAreaIdx;
        if (areaIndex >= MainHangarState.BruutArmyIdx)
        {
            areaIndex--;
        }

        // Float division truncated by the cast: a squad size of 10 and a weight of 4 give 2.
        unitCount = (int)(DependenciesContainer.Instance.User.GetCurrentLevel().SquadSize[areaIndex-1] / (float)ActiveUnit.Weight);

        ArmyBlueprintRequest armyRequestModel = new ArmyBlueprintRequest
        {
            blueprintId = blueprintID,
            slot = CurrentArmyIdx,
            unitCount = unitCount,
            unitType = unitType
        };

        DependenciesContainer.Instance.ArmyDataService.CreateArmyFromBlueprint(armyRequestModel, KillAndBuild, CreateArmyFromUnitPartContainerFailure);
    }

    /// <summary>
    /// Success callback of both create requests; it removes the old army first, then builds the
    /// army the service returned.
    /// </summary>
    private void KillAndBuild(ArmyDataModel armyDataModel)
    {
        KillCurrentArmy();
        BuildArmy(armyDataModel);
    }

    /// <summary>
    /// Gives the current army a fresh unit add queue, builds the army at the Overview position of
    /// its own slot and shows it in CloseUp.
    /// </summary>
    public void BuildArmy(ArmyDataModel armyDataModel)
    {
        OverviewHangarState overviewHangarState = (OverviewHangarState) States[HangarStateType.Overview];
        overviewHangarState.UnitAddQueue[CurrentArmyIdx] = new System.Collections.Generic.Queue<Action>();
        HangarArmyStructure.CreateArmy(armyDataModel, armyDataModel.slot, overviewHangarState.UnitPositions[armyDataModel.slot]);

        ChangeState(HangarStateType.CloseUp);
    }

    /// <summary>
    /// Adds only the missing units: a model count of 5 against 3 present units adds 2.
    /// </summary>
    void AddUnitsSuccess(ArmyDataModel model)
    {
        HangarArmyStructure.AddUnitsToArmy(model.slot, model.unitCount - Armies[model.slot].Units.Count, null);
    }

    void AddUnitsFailure(string e)
    {
        Debug.LogError("Failed to add units: " + e);
    }

    public void CreateArmyFailure(string message)
    {
        Debug.LogError(message);
    }

    public void CreateArmyFromUnitPartContainerFailure(string message)
    {
        Debug.LogError(message);
    }

    public void ShowAllBuildUnits(bool show)
    {
        if (show)
        {
            ((BuildHangarState)States[HangarStateType.Build]).ShowAllUnits(true);
        }
        else
        {
            ((BuildHangarState)States[HangarStateType.Build]).ShowAllUnits(false);
        }
    }
    
    /// <summary>
    /// Blueprint goes back to CloseUp. Overview goes to Blueprint when a current army exists and to
    /// CloseUp otherwise. CloseUp goes to Overview. Other states only play the return sound.
    /// </summary>
    public void BackButton()
    {
        DependenciesContainerHangar.Instance.HangarAudioController.Return();

        if (CurrentStateName == HangarStateType.Blueprint)
        {
            ChangeState(HangarStateType.CloseUp);
        }
        else
        {
            switch (CurrentStateName)
            {
                case HangarStateType.Overview:
                    if (CurrentArmyExists)
                    {
                        ChangeState(HangarStateType.Blueprint);
                    }
                    else
                    {
                        ChangeState(HangarStateType.CloseUp);
                    }
                    break;
                case HangarStateType.CloseUp:
                    ChangeState(HangarStateType.Overview);
                    break;
            }
        }
    }


}
