/*
 * Runs the hangar overview. It places the faction hero on the first unit position, loads the
 * player's armies from the server onto their slots, marks which platforms the player's level
 * unlocks, and zooms into CloseUp when an unlocked area is tapped. It also adds units to an army.
 * Taps that arrive while the army is moving are queued and replayed one by one as each add
 * completes. HangarStateMachine holds the current area index, the current army index and the
 * armies array, which CloseUp reads as well.
 */
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OverviewHangarState : MainHangarState
{
    [SerializeField]
    private GameObject playButton;

    [SerializeField]
    private GameObject profileButton;

    [SerializeField]
    private GameObject storeButton;

    [SerializeField]
    private Transform[] unitPositions;

    [SerializeField]
    private Transform[] troopPlatforms;

    [SerializeField]
    private FactionsData factionHeroesHangar;

    [SerializeField]
    private UnityEngine.UI.Text bruutText;
    

    /// <summary>
    /// Goes up by one per add request and is reset to 0 whenever any add succeeds on the server.
    /// </summary>
    private int unitsAdded = 0;

    public Queue<Action>[] UnitAddQueue { get => unitAddQueue; set => unitAddQueue = value; }

    /// <summary>
    /// One queue of pending add-unit retries per army slot; a queue is created only for a slot that
    /// receives an army.
    /// </summary>
    private Queue<Action>[] unitAddQueue;

    private const int numberOfUnitPlatforms = 6;
    /// <summary>
    /// Init never sets index 0, so it stays false.
    /// </summary>
    private bool[] platformAvailable = new bool[numberOfUnitPlatforms];

    public Transform[] UnitPositions => unitPositions;

    public override HangarStateType StateName => HangarStateType.Overview;

    public override bool CanTransition(HangarStateType newState)
    {
        return newState == HangarStateType.CloseUp;
    }

    public override float GetTransitionTime(HangarStateType state)
    {
        switch (state)
        {
            case HangarStateType.Build:
            case HangarStateType.Blueprint:
                return 4.5f;
        }

        return 0f;
    }

    private void Awake()
    {
        // This Awake hides HangarState's, so the audio controller is taken here too.
        audioController = DependenciesContainerHangar.Instance.HangarAudioController;
        // One HangarArea per platform, found under each unit position's parent; unitPositions
        // therefore needs at least six entries.
        areaTextures = new HangarArea[numberOfUnitPlatforms];

        for (int i = 0; i < numberOfUnitPlatforms; i++)
        {
            areaTextures[i] = unitPositions[i].parent.GetComponentInChildren<HangarArea>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Init needs the unit parts, so it waits for their loaded event if they are not ready yet.
        if (DependenciesContainer.Instance.UnitPartsInterpeter.Ready)
            Init();
        else
            DependenciesContainer.Instance.UnitPartsInterpeter.OnUnitsPartsLoaded += Init;

        factionHeroesHangar.Init();
        Faction active = DependenciesContainer.Instance.User.PlayerDataModel.faction;
        // The hero goes on position 0, reset to that transform, turned 180 degrees about the
        // vertical axis and scaled 2.5 times.
        GameObject hero = Instantiate(factionHeroesHangar.GetHeroPrefab(active));
        hero.transform.parent = UnitPositions[0].transform;
        ResetTransform.ResetLocal(hero.transform);
        hero.transform.Rotate(Vector3.up, 180);
        hero.transform.localScale = new Vector3(2.5f,2.5f,2.5f);
        bruutText.text = active.GetFactionData().HeroType.ToNameString().ToUpper();
    }

    public override void MoveToState(HangarStateType oldState)
    {
        buildInspectCameraAnimator.SetInteger(closeUpAnimationParameterKey, 0);
    }

    public override void EnterState(HangarStateType oldState)
    {
        base.EnterState(oldState);
        buildInspectCameraAnimator.SetInteger(closeUpAnimationParameterKey, 0);
        // Textures are cleared for the army being left before both indices return to 0, the value
        // ZoomInOnArea requires before it will zoom again.
        areaTextures[HangarStateMachine.CurrentArmyIdx].DeactivateAllActionTextures();
        HangarStateMachine.CurrentAreaIdx = 0;
        HangarStateMachine.CurrentArmyIdx = 0;
        DependenciesContainer.Instance.LODController.SwitchLOD(2);

        // Armies can still be null if the server reply has not arrived; the update then does
        // nothing and runs again on success.
        UpdatePlatformsAvailable();

        playButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        profileButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        storeButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
    }

    public override void LeaveState(HangarStateType newState)
    {
        playButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        profileButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        storeButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
    }

    protected override void Init()
    {
        base.Init();
        // The armies arrive asynchronously; the platform loop below does not wait for them.
        DependenciesContainer.Instance.ArmyDataService.GetPlayerArmies(GetPlayerArmiesSuccess, GetPlayerArmiesFailure);

        //Platforms
        for (int i = 1; i < UnitPositions.Length; i++)
        {
            // Position i is unlocked when the current level's SquadSize entry i-1 is above zero,
            // so SquadSize[0] decides position 1. Child 0 shows when locked and child 1 when
            // unlocked, on both the platform and the position's parent.
            bool available = DependenciesContainer.Instance.User.GetCurrentLevel().SquadSize[i - 1] > 0;
            platformAvailable[i] = available;
            troopPlatforms[i].transform.GetChild(0).gameObject.SetActive(!available);
            troopPlatforms[i].transform.GetChild(1).gameObject.SetActive(available);
            UnitPositions[i].parent.GetChild(0).gameObject.SetActive(!available);
            UnitPositions[i].parent.GetChild(1).gameObject.SetActive(available);
        }
    }

    private void GetPlayerArmiesSuccess(ArmyDataModel[] armyDataModels)
    {
        HangarStateMachine.Armies = HangarStateMachine.HangarArmyStructure.Armies;
        // Sized to the armies array, but only slots that receive an army get a queue.
        unitAddQueue = new Queue<Action>[HangarStateMachine.Armies.Length];
        for (int i = 0; i < armyDataModels.Length; i++)
        {
            // Only the three buildable unit types are placed; any other type is skipped.
            if (armyDataModels[i].unitType == UnitType.Artillery || armyDataModels[i].unitType == UnitType.Cavalry || armyDataModels[i].unitType == UnitType.Infantry)
            {
                PlaceArmy(armyDataModels[i]);
                unitAddQueue[armyDataModels[i].slot] = new Queue<Action>();
                SetStartAreaTexture(armyDataModels[i].slot);
            }
        }

        UpdatePlatformsAvailable();
    }

    private void UpdatePlatformsAvailable()
    {
        for (int i = 0; i < numberOfUnitPlatforms; i++)
        {
            // The counter maps to area i+1 for i up to 4 and to area i when i is 5, and i = 4 is
            // skipped. So areas 1 to 5 are each checked once and area 0 never is, and an empty one
            // gets the available texture.
            int areaIndex = i;

            if (i > 4)
                areaIndex += 0;
            else
                areaIndex += 1;
            if (HangarStateMachine.Armies != null && i != 4 && HangarStateMachine.Armies[areaIndex] == null)
                areaTextures[areaIndex].SetAvailableTexture();
        }
    }

    private void GetPlayerArmiesFailure(string message)
    {
        Debug.LogError(message);
    }

    private void PlaceArmy(ArmyDataModel dataModel)
    {
        unitAddQueue[dataModel.slot] = new Queue<Action>();

        // The army is created at its slot's position and then parented to it, so it stays with the
        // platform.
        HangarStateMachine.HangarArmyStructure.CreateArmy(dataModel, dataModel.slot, UnitPositions[dataModel.slot]);
        HangarStateMachine.Armies[dataModel.slot].transform.parent = UnitPositions[dataModel.slot];
        SetStartAreaTexture(dataModel.slot);
    }

    private void SetStartAreaTexture(int index)
    {
    }

    public void ZoomInOnArea(int index)
    {
        // Above 4 the index is shifted down by one: index 5 checks platformAvailable[4], while
        // index 3 checks entry 3.
        if (Blocked || !platformAvailable[index - (index > 4? 1:0)])
            return;

        // A zoom starts only from the overview, where EnterState has reset the area index to 0.
        if (HangarStateMachine.CurrentAreaIdx == 0)
            ZoomIn(index);
    }

    private void ZoomIn(int index)
    {
        HangarStateMachine.CurrentAreaIdx = index;

        HangarStateMachine.CurrentArmyIdx = index;

        // The army index drops by one above 4, so area 5 maps to army 4.
        if (HangarStateMachine.CurrentArmyIdx > 4) HangarStateMachine.CurrentArmyIdx--;

        DependenciesContainer.Instance.LODController.SwitchLOD(1);

        HangarStateMachine.ChangeState(HangarStateType.CloseUp);
    }

    private IEnumerator BlockWhileZoomingIn(int index)
    {
        // The state name is the close-up parameter key followed by the index. Input stays blocked
        // until that state is entered and then either passes 80% of its normalised time or is
        // left.
        string animationStateName = closeUpAnimationParameterKey + index;
        SetBlocked(true);
        yield return new WaitUntil(() => buildInspectCameraAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationStateName));
        yield return new WaitUntil(() => buildInspectCameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.8f || 
            !buildInspectCameraAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationStateName));
        SetBlocked(false);
    }

    private void UnitsDataServerAddSuccess(ArmyDataModel armyDataModel)
    {
        unitsAdded = 0;
    }

    private void UnitsDataServerAddFailure(string message)
    {
        Debug.Log(message);
    }

    public void KillArmySucces()
    {
    }

    public void KillArmyFailure(string message)
    {
        Debug.LogError(message);
    }

    public void AddUnitButton()
    {
        AddUnitButton(HangarStateMachine.CurrentArmyIdx);
    }

    /// <summary>
    /// Add a unit to current army, availeble when there is a unit available to add.
    /// </summary>
    /// <param name="index"></param>
    public void AddUnitButton(int index)
    {
        if (Blocked)
            return;

        if (HangarStateMachine.Armies[index] != null)
        {
            // While the army is still moving, the tap is queued and replayed later.
            if (!HangarStateMachine.HangarArmyStructure.GetInPosition(index))
            {
                unitAddQueue[index].Enqueue(() => AddUnitButton(index));
                return;
            }

            if (RoomForExtraUnit(index))
            {
                // The completion callback runs the next queued tap, so taps made during movement
                // are applied one at a time after each add finishes.
                HangarStateMachine.HangarArmyStructure.AddUnitToArmy(index, () => { if(unitAddQueue[index].Count > 0) unitAddQueue[index].Dequeue().Invoke(); });

                unitsAdded++;
                // The server is told of one extra unit per tap; the local add does not wait for
                // its reply.
                DependenciesContainer.Instance.ArmyDataService.AddUnits(HangarStateMachine.Armies[index].ArmyDataModel.id, 1, UnitsDataServerAddSuccess, UnitsDataServerAddFailure);

                // The build sound uses the type of the army's first unit.
                UnitType type = HangarStateMachine.Armies[index].Units[0].UnitName;

                DependenciesContainerHangar.Instance.HangarAudioController.BuildUnit(type);
            }
            // Checked again after adding: once there is no room left, pending taps are dropped.
            if (!RoomForExtraUnit(index))
            {
                unitAddQueue[index].Clear();
            }
        }
    }
}
