/*
 * Arena state of a harvester slot button. Setup activates the button for the harvester and wires
 * its death and attack events. Selecting moves to the focused state.
 */
using UnityEngine;

public class HarvesterSquadButtonInArenaState : HarvesterSquadButtonState
{
    private HarvesterSquadButtonFocusedState focusedState;
    private HarvesterSquadButtonKilledState killedState;

    public override void DeSelect()
    {

    }

    public override void EnterState()
    {

    }

    public override void ExitState()
    {

    }

    public override void ReSelect()
    {

    }

    public override void Select()
    {
        TransitionState(focusedState);
    }

    public override void UpdateState()
    {

    }

    protected override void AwakeState()
    {
        focusedState = GetComponent<HarvesterSquadButtonFocusedState>();
        killedState = GetComponent<HarvesterSquadButtonKilledState>();
        InitInArena();
    }

    private void InitInArena()
    {
        // Subscribed while InitState runs, before any state is entered. As a result, the
        // harvester's death moves the button to the killed state from whichever state is current.
        harvester.OnBeforeSquatDies += (harvesterIndex) => { TransitionState(killedState); };
        button.Activate(harvester);
        harvester.OnStartUnderAttack += () => { button.SetStartAttack(); };
        harvester.OnStopUnderAttack += () => { button.SetStopAttack(); };
    }
}
