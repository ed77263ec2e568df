/*
 * Handles a squad dock slot while the player places a new army. Entering raises the placing
 * animation flag, switches player input to squad placement one frame later, and listens for the
 * army structure to report a created squad. When that squad arrives, PlaceArmy binds it to the
 * button, wires its death and attack events, and moves to the focused state. Deselecting first
 * returns the slot to standby instead. ExitState undoes the input mode, the subscription and the
 * animation flag.
 */
using System.Collections;
using UnityEngine;

public class ArmySquadButtonPlacingState : ArmySquadButtonState
{
    private ArmySquadButtonFocusedState focusedState;
    private ArmySquadButtonStandbyState standbyState;
    private ArmySquadButtonKilledState killedState;

    public override void DeSelect()
    {
        TransitionState(standbyState);
    }

    public override void EnterState()
    {
        animator.SetBool(squadDockAnimParams.PlacingHash, true);
        // The input mode is set from a coroutine after one frame has passed, not directly during
        // EnterState.
        StartCoroutine(WaitFrame(delegate { playerInput.PlayerInputState = PlayerInputState.PlaceSquad; }));
        armyStructure.OnSquatCreated += PlaceArmy;
    }

    IEnumerator WaitFrame(System.Action finsihedHandler)
    {
        yield return null;

        finsihedHandler.Invoke();
    }

    public override void ExitState()
    {
        // A deferred switch to placing mode must not fire after the state is left.
        StopAllCoroutines();
        playerInput.PlayerInputState = PlayerInputState.ControlSquad;
        armyStructure.OnSquatCreated -= PlaceArmy;
        animator.SetBool(squadDockAnimParams.PlacingHash, false);
    }

    public override void Select()
    {
    }

    public override void UpdateState()
    {
    }

    public override void ReSelect()
    {
    }

    protected override void AwakeState()
    {
        focusedState = GetComponent<ArmySquadButtonFocusedState>();
        standbyState = GetComponent<ArmySquadButtonStandbyState>();
        killedState = GetComponent<ArmySquadButtonKilledState>();
    }

    /// <summary>
    /// Called by the army structure's creation event while this state is current, since EnterState
    /// subscribes and ExitState unsubscribes it.
    /// </summary>
    private void PlaceArmy(Squat squad, int index)
    {
        // A mismatched index and a wrong squad type are only logged here; the method still goes on
        // to set up the button and change state.
        if (index != slotIndex)
        {
            Debug.LogError("Wrong index!");
        }

        button.Army = squad as Army;
        if (button.Army == null)
        {
            Debug.LogError("Wrong Squad type is created");
        }

        InitInArena();

        TransitionState(focusedState);
    }

    private void InitInArena()
    {
        button.Animator.SetBool(squadDock.SquadDockAnimParams.InArenaHash, true);
        button.Activate(button.Army);
        // Death moves this button to the killed state whatever state is current; the lambda
        // ignores the index it is passed.
        button.Army.OnBeforeSquatDies += (slotIndex) => { TransitionState(killedState); };
        button.Army.OnStartUnderAttack += () => { button.SetStartAttack(); };
        button.Army.OnStopUnderAttack += () => { button.SetStopAttack(); };
    }
}
