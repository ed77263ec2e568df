/*
 * Drives the state components of one constructor slot button. Init collects every
 * ConstructorSquadButtonState on statesRoot and initializes each with the same button, dock, slot
 * and constructor. It then enters the first state, after which the base class routes selection,
 * deselection and per-frame updates to whichever state is current.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConstructorSquadButtonStateMachine : SquadButtonStateMachine
{
    private List<ConstructorSquadButtonState> states;
    private ConstructorSquadButtonState currentState;
    private ConstructorSquadButton button;

    protected override List<SquadButtonState> States
    {
        get { return ListUtils.CastListUp<SquadButtonState, ConstructorSquadButtonState>(states); }
    }

    protected override SquadButtonState CurrentState
    {
        get { return currentState; }
        set
        {
            // Non-constructor states are logged and ignored, leaving currentState unchanged; a
            // TransitionState call would then exit and re-enter that same state.
            if (value is ConstructorSquadButtonState)
            {
                currentState = value as ConstructorSquadButtonState;
            }
            else
            {
                Debug.LogError("Wrong State Type.");
            }
        }
    }

    protected override SquadButton Button
    {
        get { return button; }
    }

    public void Init(ConstructorSquadButton button, SquadDock squadDock, int slotIndex, Constructor constructor)
    {
        this.button = button;
        InitStateMachine(squadDock, slotIndex);
        states = new List<ConstructorSquadButtonState>();
        // Components are listed in their order on statesRoot, which fixes which state InitStates
        // enters first.
        statesRoot.GetComponents(states);

        foreach (ConstructorSquadButtonState state in states)
        {
            state.Init(button, this, squadDock, slotIndex, constructor);
        }

        // Runs only after every state has finished Init, so the first state's EnterState can use
        // fields set up by the others' AwakeState.
        InitStates();
    }
}
