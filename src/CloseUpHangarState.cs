/*
 * Shows the close-up view of one hangar area. The camera is sent to the shot numbered by the
 * current area index, buttons animate in depending on whether an army exists there, and the info
 * panel shows that army's last unit. Leaving sends the camera back to the overview, clears the
 * area's action textures and animates every button out before the base state runs.
 */
using UnityEngine;

public class CloseUpHangarState : MainHangarState
{
    public override HangarStateType StateName => HangarStateType.CloseUp;

    [SerializeField]
    private GameObject backButton;

    [SerializeField]
    private GameObject infoPanel;

    [SerializeField]
    private GameObject editButton;

    [SerializeField]
    private GameObject createButton;

    private UnitStatsToInfoPanel unitStatsToInfoPanel;

    private int lastArmyIdx = 0;

    // Start is called before the first frame update
    public void Start()
    {
        Init();
        unitStatsToInfoPanel = infoPanel.GetComponent<UnitStatsToInfoPanel>();
    }

    public override bool CanTransition(HangarStateType newState)
    {
        return true;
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

    public override void MoveToState(HangarStateType oldState)
    {
        // This integer picks the camera shot; Build and Overview set it back to 0.
        buildInspectCameraAnimator.SetInteger(closeUpAnimationParameterKey, HangarStateMachine.CurrentAreaIdx);
    }

    public override void EnterState(HangarStateType oldState)
    {
        base.EnterState(oldState);

        DependenciesContainer.Instance.LODController.SwitchLOD(1);

        if (HangarStateMachine.CurrentArmyExists)
        {
            infoPanel.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
            // Army index 5 never gets the edit or create button.
            if(HangarStateMachine.CurrentArmyIdx != 5)
                editButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);
        }

        if(HangarStateMachine.CurrentArmyIdx != 5)
            createButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);

        backButton.GetComponent<Animator>().SetBool(uiAnimationsKey, true);


        if (HangarStateMachine.CurrentArmyExists)
        {
            // The stats shown come from the last entry of the army's unit list.
            int lastIndex = HangarStateMachine.Armies[HangarStateMachine.CurrentArmyIdx].Units.Count - 1;
            UnitPartContainer unitcontainer = HangarStateMachine.Armies[HangarStateMachine.CurrentArmyIdx].Units[lastIndex].UnitPartContainer;
            unitStatsToInfoPanel.SetUnitStatsToInfoPanelUnit(unitcontainer);
        }

        lastArmyIdx = HangarStateMachine.CurrentArmyIdx;
    }

    public override void LeaveState(HangarStateType newState)
    {
        buildInspectCameraAnimator.SetTrigger(closeUpToOverviewAnimationTrigger);

        areaTextures[HangarStateMachine.CurrentArmyIdx].DeactivateAllActionTextures();
        infoPanel.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        editButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        backButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);
        createButton.GetComponent<Animator>().SetBool(uiAnimationsKey, false);

        // The base LeaveState runs only after the close-up UI has been hidden.
        base.LeaveState(newState);
    }
}
