/*
 * Drives the state components of one army slot button. Init gathers every ArmySquadButtonState
 * found on statesRoot and initializes each with the same button, dock, slot and data model. It
 * then enters the first one, after which the base class forwards selection and per-frame updates
 * to the current state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmySquadButtonStateMachine : SquadButtonStateMachine
{
    private List<ArmySquadButtonState> states;
    private ArmySquadButtonState currentState;
    private ArmySquadButton button;

    protected override List<SquadButtonState> States
    {
        get { return ListUtils.CastListUp<SquadButtonState, ArmySquadButtonState>(states); }
    }

    protected override SquadButtonState CurrentState
    {
        get { return currentState; }
        set
        {
            // Only army states are accepted; any other value is logged and currentState stays as
            // it was, so the base TransitionState would re-enter the old state.
            if (value is ArmySquadButtonState)
            {
                currentState = value as ArmySquadButtonState;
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

    public void Init(ArmySquadButton button, SquadDock squadDock, int slotIndex, ArmyDataModel dataModel)
    {
        this.button = button;
        InitStateMachine(squadDock, slotIndex);
        states = new List<ArmySquadButtonState>();
        // GetComponents fills the given list in the order the components sit on statesRoot.
        statesRoot.GetComponents(states);

        foreach (ArmySquadButtonState state in states)
        {
            state.Init(button, this, squadDock, slotIndex, dataModel);
        }

        // InitStates takes element 0, so component order on statesRoot decides the starting state;
        // every state has already run AwakeState by this point.
        InitStates();
    }
}
