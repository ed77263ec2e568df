/*
 * Runs the blueprint editing step of the hangar: on entry it clones the last unit of the current
 * army, places the clone where the build state's active unit stands, and lets the player swap
 * parts on the clone while the original stays untouched. Part-type buttons fill a track with
 * choices from the parts interpreter. Picking a choice lowers a pillar, swaps the part and raises
 * the pillar again, with input blocked meanwhile. SaveChanges hands the clone's part ids and
 * weight to the state machine. The saved flag decides on leaving whether the original unit is set
 * active again, and entry and leave also drive the camera animator, the UI slide animations and
 * the level of detail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class BlueprintHangarState : EditHangarState
{
    /// <summary>
    /// UI roots that slide in and out together through their Animator's InScreen flag on entry and
    /// leave.
    /// </summary>
    [SerializeField]
    private GameObject createButton;
    [SerializeField]
    private GameObject backButton;
    [SerializeField]
    private GameObject saveButton;
    [SerializeField]
    private GameObject unitTypeSelection;
    [SerializeField]
    private GameObject infoPanel;
    /// <summary>
    /// Holds the choice track; it is active only while this state is shown.
    /// </summary>
    [SerializeField]
    private GameObject unitPartsTrack;

    /// <summary>
    /// Parent of the instantiated part choices; every child is destroyed before a new list is built
    /// and again when the state hides.
    /// </summary>
    [SerializeField]
    private Transform possibleUnitPartsParent;

    /// <summary>
    /// One choice prefab per part type, each passed to SetUnitPartTypeSelection by its matching
    /// button handler; Mount and MountCenter use separate prefabs.
    /// </summary>
    [SerializeField]
    private UnitpartForBlueprintUI engineBlueprintPlaceholderPrefab;
    [SerializeField]
    private UnitpartForBlueprintUI chassisBlueprintPlaceholderPrefab;
    [SerializeField]
    private UnitpartForBlueprintUI torsoBlueprintPlaceholderPrefab;
    [SerializeField]
    private UnitpartForBlueprintUI armsBlueprintPlaceholderPrefab;
    [SerializeField]
    private UnitpartForBlueprintUI mountCenterBlueprintPlaceholderPrefab;
    [SerializeField]
    private UnitpartForBlueprintUI mountsBlueprintPlaceholderPrefab;
    [SerializeField]
    private UnitpartForBlueprintUI headBlueprintPlaceholderPrefab;

    /// <summary>
    /// CheckUnitPartButtonsEnabled disables each part-type button whose type has no possible parts;
    /// cannonButton follows MountCenter.
    /// </summary>
    [SerializeField]
    private Button engineButton;
    [SerializeField]
    private Button torsoButton;
    [SerializeField]
    private Button chassisButton;
    [SerializeField]
    private Button armsButton;
    [SerializeField]
    private Button headButton;
    [SerializeField]
    private Button cannonButton;

    /// <summary>
    /// Horizontal gap between choices; the n-th shown choice moves n times this distance in
    /// negative local x.
    /// </summary>
    [SerializeField]
    private float distanceBetweenObjects;

    /// <summary>
    /// Seconds the Shooting flag stays on; the pause before each shot is drawn between the two
    /// interval bounds.
    /// </summary>
    [SerializeField]
    private float shootTime;
    [SerializeField]
    private float minShootInterval;
    [SerializeField]
    private float maxShootInterval;
    
    /// <summary>
    /// Pillar lowered and raised around a part swap; animationSpeed is the SmoothDamp smooth time,
    /// and lerpMaxStopAmount is the distance at which the pillar snaps onto its target.
    /// </summary>
    [Space(5)]
    [SerializeField] private Transform pillar;
    [SerializeField] private float animationSpeed;
    [SerializeField] private float lerpMaxStopAmount;

    /// <summary>
    /// SwitchUnitPart turns this off for the length of a pillar move and back on afterwards.
    /// </summary>
    [SerializeField] private Animator platformsAnimator;

    /// <summary>
    /// The unit as found in the army; the info panel compares against it, and it is set active
    /// again when the state is left without saving.
    /// </summary>
    private UnitPartContainer oldUnit;
    /// <summary>
    /// Working copy that receives all part changes; it is destroyed when the state hides.
    /// </summary>
    private UnitPartContainer newUnit;
    private List<UnitPartDataModel> possibleUnitParts;

    UnitPartType activeUnitPartType;

    /// <summary>
    /// Guards SwitchUnitPart, so a second pick during a pillar move is ignored.
    /// </summary>
    bool isAnimatingPillar;

    /// <summary>
    /// Animator parameter names; shootName drives the idle firing loop.
    /// </summary>
    const string walkName = "Walking";
    const string shootName = "Shooting";
    const string chargeName = "Charging";

    /// <summary>
    /// SaveChanges sets this and entry resets it; TransitionHide reads it to decide whether to set
    /// the original unit active.
    /// </summary>
    bool saved;
    
    public override HangarStateType StateName
    {
        get
        {
            return HangarStateType.Blueprint;
        }
    }

    /// <summary>
    /// Blueprint may move to Transition, Overview or CloseUp; any other target is refused.
    /// </summary>
    public override bool CanTransition(HangarStateType newState)
    {
        return newState == HangarStateType.Transition || newState == HangarStateType.Overview || newState == HangarStateType.CloseUp;
    }

    /// <summary>
    /// A time above 0.01 makes ChangeState route through the Transition state with that delay, and
    /// 0 switches immediately. Example: leaving for CloseUp waits 4.5 seconds, and leaving for
    /// Overview waits 0.5.
    /// </summary>
    public override float GetTransitionTime(HangarStateType state)
    {
        switch (state)
        {
            case HangarStateType.CloseUp:
                return 4.5f;
            case HangarStateType.Overview:
                return 0.5f;
            default:
                return 0.0f;
        }
    }

    /// <summary>
    /// The state machine calls this on the target before the switch. The camera plays ToBuild
    /// unless the previous state is Overview, and Area is reset to 0 in every case.
    /// </summary>
    public override void MoveToState(HangarStateType oldState)
    {
        if (oldState != HangarStateType.Overview)
        {
            buildInspectCameraAnimator.SetTrigger(toBuildAnimationTrigger);
        }
        buildInspectCameraAnimator.SetInteger(closeUpAnimationParameterKey, 0);
    }

    public override void EnterState(HangarStateType oldState)
    {
        base.EnterState(oldState);

        // Level 0 while editing; TransitionHide sets level 2 on leave.
        DependenciesContainer.Instance.LODController.SwitchLOD(0);

        unitPartsTrack.gameObject.SetActive(true);
        saveButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        createButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        infoPanel.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        backButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        unitTypeSelection.GetComponent<Animator>().SetBool(uiAnimationsKey, true);

        // Index of the current army's last unit; an army with no units gives -1, and the lookup
        // fails.
        int lastUnit = (HangarStateMachine.Armies[HangarStateMachine.CurrentArmyIdx].Units.Count) - 1;
        oldUnit = HangarStateMachine.Armies[HangarStateMachine.CurrentArmyIdx].Units[lastUnit].UnitPartContainer;
        
        // The part offers for the clone are limited to this unit type.
        activeUnitType = oldUnit.UnitName;
        // Edits go to this clone, so the original stays as it was until a save.
        newUnit = (UnitPartContainer)oldUnit.Clone();
        // The firing loop runs until the clone's Animator is gone.
        StartCoroutine(ShootAnimation());


        // The clone takes the build state's active unit pose, so it appears in that unit's place.
        newUnit.transform.parent = HangarStateMachine.ActiveUnitTransform.parent;
        newUnit.transform.position = HangarStateMachine.ActiveUnitTransform.position;
        newUnit.transform.rotation = HangarStateMachine.ActiveUnitTransform.rotation;
        newUnit.transform.localScale = HangarStateMachine.ActiveUnitTransform.localScale;
        // This needs newUnit and activeUnitType, so it must run after the clone is made.
        CheckUnitPartButtonsEnabled();
        // Hides the build state's units, leaving the clone on show.
        HangarStateMachine.ShowAllBuildUnits(false);
        saved = false;
    }

    public override void LeaveState(HangarStateType newState)
    {
        // The camera plays ToOverview unless Overview is the target.
        if (newState != HangarStateType.Overview)
        {
            buildInspectCameraAnimator.SetTrigger(buildToOverviewTrigger);
        }

        saveButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        createButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        infoPanel.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        backButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        unitTypeSelection.GetComponent<Animator>().SetBool(uiAnimationsKey, false);

        // For CloseUp or Transition the cleanup waits 0.5 seconds; for other targets the clone is
        // destroyed at once.
        if (newState == HangarStateType.CloseUp || newState == HangarStateType.Transition)
        {
            StartCoroutine(TransitionHideDelayed(0.5f));
        }
        else
        {
            TransitionHide();
        }
    }

    public IEnumerator TransitionHideDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        TransitionHide();
    }

    /// <summary>
    /// Tears down the editing view: it destroys the clone, hides the track, returns to level 2 and
    /// clears the choices. The original unit is set active only when no save happened.
    /// </summary>
    public void TransitionHide()
    {
        Destroy(newUnit.gameObject);
        unitPartsTrack.gameObject.SetActive(false);
        DependenciesContainer.Instance.LODController.SwitchLOD(2);

        if (!saved)
        {
            oldUnit.gameObject.SetActive(true);
            foreach (Transform child in possibleUnitPartsParent)
            {
                Destroy(child.gameObject);
            }
        }
        else
        {
            foreach (Transform child in possibleUnitPartsParent)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Each call replaces dataList through the ref parameter, so the count read after it belongs to
    /// the type just queried. The Mount type has no button here.
    /// </summary>
    public void CheckUnitPartButtonsEnabled()
    {
        List<UnitPartDataModel> dataList = new List<UnitPartDataModel> { };
        GetPossibleUnitParts(ref dataList, UnitPartType.Engine);
        engineButton.interactable = dataList.Count > 0;
        GetPossibleUnitParts(ref dataList, UnitPartType.Torso);
        torsoButton.interactable = dataList.Count > 0;
        GetPossibleUnitParts(ref dataList, UnitPartType.Chassis);
        chassisButton.interactable = dataList.Count > 0;
        GetPossibleUnitParts(ref dataList, UnitPartType.Arms);
        armsButton.interactable = dataList.Count > 0;
        GetPossibleUnitParts(ref dataList, UnitPartType.Head);
        headButton.interactable = dataList.Count > 0;
        GetPossibleUnitParts(ref dataList, UnitPartType.MountCenter);
        cannonButton.interactable = dataList.Count > 0;

    }

    /// <summary>
    /// Same query as SetUnitPartTypeSelection, with the part currently fitted on the clone passed
    /// in; the result is written back through unitParts.
    /// </summary>
    private void GetPossibleUnitParts(ref List<UnitPartDataModel> unitParts, UnitPartType partType)
    {
        // Queried with the player's tier, as the part list shown on selection is.
        unitParts = DependenciesContainer.Instance.UnitPartsInterpeter.PosibleUnitParts(
            partType, 
            activeUnitType,
            DependenciesContainer.Instance.User.PlayerDataModel.tier, 
            newUnit.GetActiveUnitPartNameByType(partType));
    }

    /// <summary>
    /// Ignored while a pillar move blocks input. saved is set before the army check, so it stays
    /// set even when the army is missing and only the error is logged.
    /// </summary>
    public void SaveChanges()
    {
        if (Blocked)
            return;

        saved = true;
        if (HangarStateMachine.CurrentArmyExists)
        {
            oldUnit.gameObject.SetActive(true);
            // The machine builds a create request from these ids and this weight, and it replaces
            // the army when the service answers.
            HangarStateMachine.SaveEditArmy(newUnit.UnitPartIds, newUnit.Weight);
        }
        else
        {
            Debug.LogError("Trying to save an edit to a non-existent army");
        }
    }

    /// <summary>
    /// Coroutine; a pick made while a move is running is dropped. It blocks input, lowers the
    /// pillar, swaps the part while the pillar is down, raises it back and then unblocks.
    /// </summary>
    public IEnumerator SwitchUnitPart(UnitPartDataModel unitPart,Transform transform)
    {
        if (isAnimatingPillar)
            yield break;

        DependenciesContainerHangar.Instance.HangarAudioController.SelectItem();

        platformsAnimator.enabled = false;
        isAnimatingPillar = true;
        SetBlocked(true);
        // Captured before lowering, so the pillar returns exactly to where it started.
        Vector3 target = pillar.transform.localPosition;
        yield return StartCoroutine(PositionChangeAnimation(downLocalPosition));
        SelectUnitPart(unitPart, transform);
        yield return StartCoroutine(PositionChangeAnimation(target));
        platformsAnimator.enabled = true;
        
        isAnimatingPillar = false;
        SetBlocked(false);
    }

    public void SelectUnitPart(UnitPartDataModel unitPart, Transform transform)
    {
        // Only the clone changes; the info panel compares oldUnit against it.
        newUnit.ChangeUnitParts(unitPart);

        unitStatsToInfoPanel.SetUnitStatsToInfoPanelUnit(oldUnit, newUnit);
    }

    /// <summary>
    /// Each frame, SmoothDamp moves the pillar toward target with its own velocity. Once the pillar
    /// is within lerpMaxStopAmount, it snaps exactly onto target.
    /// </summary>
    private IEnumerator PositionChangeAnimation(Vector3 target)
    {
        Vector3 velocity = Vector3.zero;
        while ((pillar.transform.localPosition - target).magnitude > lerpMaxStopAmount)
        {
            pillar.transform.localPosition = Vector3.SmoothDamp(pillar.transform.localPosition, target, ref velocity, animationSpeed);
            yield return null;
        }
        pillar.transform.localPosition = target;
    }

    /// <summary>
    /// Button entry point, ignored while blocked. It rebuilds the choice track for the given type
    /// from the parts interpreter.
    /// </summary>
    public void SetUnitPartTypeSelection(UnitPartType type, UnitpartForBlueprintUI prefab)
    {
        if(Blocked)
            return;

        activeUnitPartType = type;
        possibleUnitParts = DependenciesContainer.Instance.UnitPartsInterpeter.PosibleUnitParts(
            type, activeUnitType, DependenciesContainer.Instance.User.PlayerDataModel.tier, newUnit.GetActiveUnitPartNameByType(type));

        // Destroy takes effect at the end of the frame, so the old choices are still present while
        // the new ones are created.
        foreach (Transform child in possibleUnitPartsParent)
        {
            Destroy(child.gameObject);
        }

        // i counts only the shown choices, so skipped parts leave no gap. Example: a distance of 2
        // puts the first three shown choices at x offsets 0, -2 and -4.
        int i = 0;
        foreach (UnitPartDataModel dataModel in possibleUnitParts) {
            // Parts whose prefab has no child objects are not offered.
            if (dataModel.Prefab.transform.childCount > 0)
            {
                UnitpartForBlueprintUI partChoice = Instantiate(prefab, possibleUnitPartsParent);
                partChoice.Init(this, dataModel, type);
                partChoice.transform.localPosition -= new Vector3(i * distanceBetweenObjects, 0, 0);
                i++;
            }
        }
    }

    /// <summary>
    /// Loops while the clone's Animator exists. Each round waits a random time between the interval
    /// bounds, sets Shooting for shootTime, then clears it. Unity's null check turns true once the
    /// clone is destroyed, which ends the loop.
    /// </summary>
    private IEnumerator ShootAnimation()
    {
        Animator animator = newUnit.transform.GetComponentInChildren<Animator>();
        while (animator != null)
        {
            float waitTime = UnityEngine.Random.Range(minShootInterval, maxShootInterval);
            yield return new WaitForSeconds(waitTime);
            if (animator != null)
                animator.SetBool(shootName, true);
            yield return new WaitForSeconds(shootTime);
            if (animator != null)
                animator.SetBool(shootName, false);
        }
    }

    /// <summary>
    /// Button handlers, one per part type, each passing its matching prefab.
    /// </summary>
    public void SetUnitPartTypeEngine()
    {
        SetUnitPartTypeSelection(UnitPartType.Engine, engineBlueprintPlaceholderPrefab);
    }

    public void SetUnitPartTypeTorso()
    {
        SetUnitPartTypeSelection(UnitPartType.Torso, torsoBlueprintPlaceholderPrefab);
    }

    public void SetUnitPartTypeChassis()
    {
        SetUnitPartTypeSelection(UnitPartType.Chassis, chassisBlueprintPlaceholderPrefab);
    }

    public void SetUnitPartTypeArms()
    {
        SetUnitPartTypeSelection(UnitPartType.Arms, armsBlueprintPlaceholderPrefab);
    }

    public void SetUnitPartTypeHead()
    {
        SetUnitPartTypeSelection(UnitPartType.Head, headBlueprintPlaceholderPrefab);
    }

    public void SetUnitPartTypeMountCenter()
    {
        SetUnitPartTypeSelection(UnitPartType.MountCenter, mountCenterBlueprintPlaceholderPrefab);
    }

    public void SetUnitPartTypeMount()
    {
        SetUnitPartTypeSelection(UnitPartType.Mount, mountsBlueprintPlaceholderPrefab);
    }

}
