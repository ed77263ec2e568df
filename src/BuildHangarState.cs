/*
 * Lets the player browse three unit blueprints on a turning carousel, edit the one in front, and
 * build it. Start waits for the dependency container to finish initialising, then asks the server
 * for one blueprint per unit type; each reply becomes a UnitPartContainer on its anchor. Once all
 * have loaded, frontUnitIndex chooses the active unit through robotSequence. NextUnit and
 * PreviousUnit block input until the rotation handler reports the end of its turn.
 * SaveBlueprintUnit swaps in the edited container at once, and the server's id is filled in later
 * by the success callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildHangarState : EditHangarState
{
    [SerializeField] private GameObject buildButton;
    [SerializeField] private GameObject infoPanel;
    [SerializeField] private GameObject backButton;

    /// <summary>
    /// Anchors that each loaded blueprint is parented to; the new unit copies the anchor's
    /// position, rotation and local scale.
    /// </summary>
    [SerializeField] private Transform artilleryPrefabLocation;
    [SerializeField] private Transform infantryPrefabLocation;
    [SerializeField] private Transform cavalryPrefabLocation;

    /// <summary>
    /// Each text is shown when the player's level is below the matching unlock level. Its parent
    /// object is the panel that ShowLocked toggles as a whole.
    /// </summary>
    [SerializeField] private GameObject artilleryLockedText;
    [SerializeField] private GameObject infantryLockedText;
    [SerializeField] private GameObject cavelaryLockedText;

    [SerializeField] private int artilleryUnlockLevel;
    [SerializeField] private int infantryUnlockLevel;
    [SerializeField] private int cavelaryUnlockLevel;

    [SerializeField] private GameObject switchHandle;

    /// <summary>
    /// Carousel order: frontUnitIndex picks an entry here, and that entry becomes activeUnitType.
    /// Its length is where NextUnit and PreviousUnit wrap, and how many successful loads are needed
    /// before the first active unit is chosen.
    /// </summary>
    [SerializeField] private UnitType[] robotSequence = new UnitType[3];

    [SerializeField] private UnitRotationAnimationHandler unitRotation;


    private UnitPartScriptebleObject unitPartScriptebleObject;

    /// <summary>
    /// Indexed by the byte value of UnitType. An entry stays null until its blueprint request
    /// succeeds or SaveBlueprintUnit replaces it.
    /// </summary>
    private UnitPartContainer[] allBlueprint;
    private UnitPartContainer activeUnit;
    private UnitPartsInterpeter unitPartsInterpeter;

    /// <summary>
    /// Counts successful loads only; a failure is just logged and is not counted.
    /// </summary>
    private int unitsLoaded;

    /// <summary>
    /// A position in robotSequence, not a UnitType value.
    /// </summary>
    private int frontUnitIndex;

    private DependenciesContainer dependenciesContainer;

    public override HangarStateType StateName => HangarStateType.Build;

    public override bool CanTransition(HangarStateType newState)
    {
        return newState == HangarStateType.Transition || newState == HangarStateType.Blueprint
            || newState == HangarStateType.CloseUp;
    }

    public override float GetTransitionTime(HangarStateType state)
    {
        switch (state)
        {
            case HangarStateType.CloseUp:
                // Leaving toward CloseUp takes 4.5 seconds and toward Overview half a second;
                // every other target gets no delay.
                return 4.5f;
            case HangarStateType.Overview:
                return .5f;
        }

        return 0f;
    }

    public UnitPartContainer ActiveUnit => activeUnit;

    // Start is called before the first frame update
    void Start()
    {
        dependenciesContainer = DependenciesContainer.Instance;
        // One slot per UnitType name, so a UnitType's byte value can index the array directly.
        allBlueprint = new UnitPartContainer[System.Enum.GetNames(typeof(UnitType)).Length];

        // Blueprints are requested only after the container has initialised, because CreateUnits
        // reads its services and SetLocked reads the user's level.
        dependenciesContainer.OnAfterInit += () =>
        {
            CreateUnits();
            SetLocked();
        };

        // Input blocked by NextUnit or PreviousUnit is released only here, when the rotation
        // reports the end of a turn.
        unitRotation.OnEndTurn += (direction) =>
        {
            SetBlocked(false);
        };

        // Lock panels start hidden; EnterState shows them.
        ShowLocked(false);
    }

    public override void MoveToState(HangarStateType oldState)
    {
        // LeaveState skips the overview trigger when heading to Blueprint, so coming back from
        // there does not fire the to-build trigger again.
        if (oldState != HangarStateType.Blueprint)
        {
            buildInspectCameraAnimator.SetTrigger(toBuildAnimationTrigger);
        }

        buildInspectCameraAnimator.SetInteger(closeUpAnimationParameterKey, 0);
    }

    public override void EnterState(HangarStateType oldState)
    {
        base.EnterState(oldState);
        dependenciesContainer.LODController.SwitchLOD(0);

        // Coming back from CloseUp, the UI set-up below is skipped and a delayed change to Build
        // is requested instead.
        if (oldState == HangarStateType.CloseUp)
        {
            HangarStateMachine.ChangeStateDelayed(HangarStateType.Build, 2);
            return;
        }

        switchHandle.SetActive(true);
        ShowLocked(true);
        ShowAllUnits(true);
        // Also pushes the active unit's stats to the info panel.
        SetActiveUnit();
        infoPanel.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        backButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        buildButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
    }

    public override void LeaveState(HangarStateType newState)
    {
        base.LeaveState(newState);

        if (newState != HangarStateType.Blueprint)
        {
            buildInspectCameraAnimator.SetTrigger(buildToOverviewTrigger);
        }

        infoPanel.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        backButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        buildButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);

        switchHandle.SetActive(false);
        ShowLocked(false);

        // Toward CloseUp or Transition the units stay visible for half a second, and the delayed
        // path also switches LOD to 2. Other targets hide them at once without changing LOD.
        if (newState == HangarStateType.CloseUp || newState == HangarStateType.Transition)
            StartCoroutine(ShowAllUnitsDelayed(false, .5f));
        else
            ShowAllUnits(false);
    }

    public void CreateUnits()
    {
        // The three requests below complete on their own and in any order. Each success builds its
        // own container, and the reply that brings the count to the sequence length calls
        // UpdateActiveUnit.
        unitPartsInterpeter = dependenciesContainer.UnitPartsInterpeter;
        unitPartScriptebleObject = dependenciesContainer.UnitPartScriptebleObject;

        dependenciesContainer.PlayerDataService.GetPlayerBlueprintByUnitType(UnitType.Artillery, (GetplayerBlueprintResponce response) =>
        {
            GetPlayerBlueprintSucces(response, artilleryPrefabLocation, UnitType.Artillery, artilleryUnlockLevel);
        }, GetPlayerBlueprintFailure);
        dependenciesContainer.PlayerDataService.GetPlayerBlueprintByUnitType(UnitType.Infantry, (GetplayerBlueprintResponce response) =>
        {
            GetPlayerBlueprintSucces(response, infantryPrefabLocation, UnitType.Infantry, infantryUnlockLevel);
        }, GetPlayerBlueprintFailure);
        dependenciesContainer.PlayerDataService.GetPlayerBlueprintByUnitType(UnitType.Cavalry, (GetplayerBlueprintResponce response) =>
        {
            GetPlayerBlueprintSucces(response, cavalryPrefabLocation, UnitType.Cavalry, cavelaryUnlockLevel);
        }, GetPlayerBlueprintFailure);
    }

    public void SetLocked()
    {
        var userLevel = dependenciesContainer.User.UserDataModel.PlayerDataModel.level;

        // A lock text shows only when the level is below its unlock level. With an unlock level of
        // 5, a level 4 player sees it and a level 5 player does not.
        artilleryLockedText.SetActive(userLevel >= artilleryUnlockLevel? false: true);
        infantryLockedText.SetActive(userLevel >= infantryUnlockLevel ? false : true);
        cavelaryLockedText.SetActive(userLevel >= cavelaryUnlockLevel ? false : true);
    }

    public void ShowLocked(bool show)
    {
        // Toggles the texts' parents, so whole lock panels hide or show regardless of the per-type
        // visibility SetLocked chose.
        artilleryLockedText.transform.parent.gameObject.SetActive(show);
        infantryLockedText.transform.parent.gameObject.SetActive(show);
        cavelaryLockedText.transform.parent.gameObject.SetActive(show);
    }

    public void GetPlayerBlueprintSucces(GetplayerBlueprintResponce getplayerBlueprintResponce, Transform transform, UnitType unitType, int unlockLevel)
    {
        // The slot is chosen by the requested unitType, while the object name below uses the type
        // reported in the response.
        allBlueprint[(byte)unitType] = new GameObject().AddComponent<UnitPartContainer>();
        allBlueprint[(byte)unitType].InitFromUnitPartDataModels(getplayerBlueprintResponce.unitPartIds, getplayerBlueprintResponce.unitType, getplayerBlueprintResponce.id);
        allBlueprint[(byte)unitType].UnlockLevel = unlockLevel;
        // Parented to the anchor and given its world position and rotation, so the unit sits on
        // the anchor and moves with it.
        allBlueprint[(byte)unitType].transform.parent = transform;
        allBlueprint[(byte)unitType].transform.position = transform.position;
        allBlueprint[(byte)unitType].transform.rotation = transform.rotation;
        allBlueprint[(byte)unitType].transform.localScale = transform.localScale;

        allBlueprint[(byte)unitType].gameObject.name = "Unit Part Container " + getplayerBlueprintResponce.unitType;

        unitsLoaded++;

        // With three sequence entries, the active unit is chosen only after the third success. If
        // any request fails, the count stops short and this path never chooses one.
        if (unitsLoaded >= robotSequence.Length)
        {
            UpdateActiveUnit();
        }
    }

    public void GetPlayerBlueprintFailure(string message)
    {
        Debug.LogError(message);
    }

    public void NextUnit()
    {
        if (Blocked)
        {
            return;
        }

        // The rotation starts first; input then stays blocked until OnEndTurn fires.
        unitRotation.TurnDirection(true);

        SetBlocked(true);

        // Wraps forward: with three entries, index 2 goes to 0.
        frontUnitIndex = frontUnitIndex == robotSequence.Length - 1 ? 0 : frontUnitIndex + 1;

        UpdateActiveUnit();
    }

    public void PreviousUnit()
    {
        if (Blocked)
        {
            return;
        }

        unitRotation.TurnDirection(false);

        SetBlocked(true);

        // Wraps backward: with three entries, index 0 goes to 2.
        frontUnitIndex = frontUnitIndex == 0 ? robotSequence.Length - 1 : frontUnitIndex - 1;

        UpdateActiveUnit();
    }

    private void UpdateActiveUnit()
    {
        activeUnitType = robotSequence[frontUnitIndex];
        SetActiveUnit();
    }

    public void EditBlueprint()
    {
        if (Blocked)
            return;

        // Ignored while the carousel is turning.
        HangarStateMachine.ChangeState(HangarStateType.Blueprint);
        switchHandle.SetActive(false);
    }

    private void SetActiveUnit()
    {
        // The slot for activeUnitType is null until that blueprint has loaded.
        activeUnit = allBlueprint[(byte)activeUnitType];

        unitStatsToInfoPanel.SetUnitStatsToInfoPanelUnit(activeUnit);
    }

    /// <summary>
    /// Save the new blue print.
    /// </summary>
    /// <param name="unitPartContainer"></param>
    public void SaveBlueprintUnit(UnitPartContainer unitPartContainer)
    {
        // The request is named after the active unit type and carries the edited part ids.
        CreatePlayerBlueprintRequest request = new CreatePlayerBlueprintRequest
        {
            name = activeUnitType.ToString(),
            unitPartIds = unitPartContainer.UnitPartIds
        };

        // The server id reaches the container only in the success callback; until then its
        // BlueprintID stays as it was, and BuildButton checks that id.
        dependenciesContainer.PlayerDataService.CreatePlayerBlueprint(request, (getplayerBlueprintResponse) =>
        {
            CreatePlayerBlueprintSucces(getplayerBlueprintResponse, unitPartContainer);
        }, CreatePlayerBlueprintFailure);

        switchHandle.SetActive(true);

        // The local slot is replaced without waiting for the server reply, so the carousel and
        // info panel show the edited unit at once.
        allBlueprint[(byte)activeUnitType] = unitPartContainer;

        SetActiveUnit();
    }

    public void CreatePlayerBlueprintSucces(GetplayerBlueprintResponce getplayerBlueprintResponce, UnitPartContainer unitPartContainer)
    {
        unitPartContainer.BlueprintID = getplayerBlueprintResponce.id;
    }

    public void CreatePlayerBlueprintFailure(string message)
    {
        Debug.LogError(message);
    }


    public void BuildButton()
    {
        // Building needs a non-zero server blueprint id and a player level at or above the unit's
        // unlock level. SetLocked only shows text, so the level is enforced here.
        if (activeUnit.BlueprintID != 0)
        {
            if(dependenciesContainer.User.UserDataModel.PlayerDataModel.level >= activeUnit.UnlockLevel)
            {
                HangarStateMachine.BuildBlueprint(activeUnit.BlueprintID, activeUnit.UnitName);
            }
            else
            {
                PopUpHandler.Instance.ErrorMesg(null, true, "ACCESS DENIED", "You don't have the required level.");
            }
        }
        else
        {
            Debug.Log("blueprint ID is not set");
        }
    }

    public IEnumerator ShowAllUnitsDelayed(bool show, float delay)
    {
        // WaitForSeconds uses scaled time, so a time scale of zero holds back the hiding.
        yield return new WaitForSeconds(delay);

        ShowAllUnits(show);
        DependenciesContainer.Instance.LODController.SwitchLOD(2);
    }

    public void ShowAllUnits(bool show)
    {
        // The three stand types, indexed by their UnitType value as in GetPlayerBlueprintSucces.
        allBlueprint[(byte)UnitType.Infantry].gameObject.SetActive(show);
        allBlueprint[(byte)UnitType.Artillery].gameObject.SetActive(show);
        allBlueprint[(byte)UnitType.Cavalry].gameObject.SetActive(show);

        // The switch handle follows unit visibility.
        switchHandle.SetActive(show);
    }
}
