/*
 * State machine for the harvester button. Init runs the base setup, then collects every
 * HarvesterSquadButtonState component on statesRoot. It initializes each one with the button,
 * dock, slot and harvester, and only then calls InitStates.
 */
using UnityEngine;
using System.Collections.Generic;

public class HarvesterSquadButtonStateMachine : SquadButtonStateMachine
{
    private List<HarvesterSquadButtonState> states;
    private HarvesterSquadButtonState currentState;
    private HarvesterSquadButton button;

    /// <summary>
    /// The base class sees the states through an upcast of the typed list.
    /// </summary>
    protected override List<SquadButtonState> States { get => ListUtils.CastListUp<SquadButtonState, HarvesterSquadButtonState>(states); }
    protected override SquadButtonState CurrentState
    {
        get
        {
            return currentState;
        }

        set
        {
            // A state of another type is logged, and the current state is kept.
            if (value is HarvesterSquadButtonState)
                currentState = value as HarvesterSquadButtonState;
            else
                Debug.LogError("Wrong State Type.");
        }
    }

    protected override SquadButton Button
    {
        get
        {
            return button;
        }
    }


    public void Init(HarvesterSquadButton button, SquadDock squadDock, int slotIndex, Harvester harvester)
    {
        this.button = button;
        // Runs before the states are gathered from statesRoot below.
        InitStateMachine(squadDock, slotIndex);

        states = new List<HarvesterSquadButtonState>();
        statesRoot.GetComponents<HarvesterSquadButtonState>(states);

        foreach (HarvesterSquadButtonState state in states)
        {
            state.Init(button, this, squadDock, slotIndex, harvester);
        }

        InitStates();
    }
}
