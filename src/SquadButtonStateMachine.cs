/*
 * Holds the current state of a squad slot button and forwards Select, DeSelect, ReSelect and
 * per-frame updates to it. Subclasses supply the typed state list and current state.
 * TransitionState exits the old state before storing and entering the new one.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SquadButtonStateMachine : MonoBehaviour, ISquadButton 
{
    [SerializeField]
    protected Transform statesRoot;
    protected SquadDock squadDock;
    protected int slotIndex;

    protected abstract List<SquadButtonState> States { get; }

    protected abstract SquadButtonState CurrentState { get; set; }

    protected abstract SquadButton Button { get; }

    protected void InitStateMachine(SquadDock squadDock, int slotIndex)
    {
        this.squadDock = squadDock;
        this.slotIndex = slotIndex;
    }

    protected void InitStates()
    {
        // The first listed state becomes the start state and is entered at once; an empty list
        // throws here.
        CurrentState = States [0];
        CurrentState.EnterState();
    }

    public void TransitionState(SquadButtonState newState)
    {
        CurrentState.ExitState();
        CurrentState = newState;
        CurrentState.EnterState();
    }

    void Update()
    {
        // Update may run before Init has set a state, so it checks for null. The selection methods
        // below do not check, so they need Init to have run first.
        if (CurrentState != null)
        {
            CurrentState.UpdateState();
        }
    }

    public void Select()
    {
        CurrentState.Select();
    }

    public void DeSelect()
    {
        CurrentState.DeSelect();
    }

    public void ReSelect()
    {
        CurrentState.ReSelect();
    }
}
