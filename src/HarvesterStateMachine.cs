/*
 * Holds a harvester's states, its current state, and its current target and target type. Only the
 * local player's squad builds its states, taking every HarvesterState component on statesObject
 * and entering the first one with a freshly chosen target. Update forwards to the current state
 * each frame once initialised, and TransitionState exits the old state before entering the new
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class HarvesterStateMachine : Squat
{
    [SerializeField] private GameObject statesObject;
    private List<HarvesterState> states;
    private HarvesterState currentState;
    private HarvesterTarget currentTargetType;
    private Field currentTarget;

    public HarvesterTarget CurrentTargetType
    {
        get{return currentTargetType;}
        set{currentTargetType = value;}
    }

    public Field CurrentTarget
    {
        get{return currentTarget;}
        set{currentTarget = value;}
    }

    protected abstract Harvester HarvesterInstance{get;}

    public override void OnAfterStartClient()
    {
        base.OnAfterStartClient();

        if (IsLocalSquat()) {
            currentTargetType = HarvesterTarget.Resources;
            InitStates();
        }
    }

    void Update()
    {
        if (!isInited || !armyStructure.isLocalPlayer) {
            return;
        }

        if (currentState != null)
            currentState.UpdateState();
    }

    private void InitStates()
    {
        states = new List<HarvesterState>();
        // Components come back in their order on the object, so the first one listed becomes the
        // starting state.
        statesObject.GetComponents<HarvesterState>(states);

        foreach (var state in states) {
            state.InitState(HarvesterInstance, armyStructure.Constructor);
        }

        currentState = states[0];
        // The target is chosen before entering so the first state starts with one set.
        currentTarget = currentState.DetermineNewTarget();
        currentState.EnterState();
    }

    /// <summary>
    /// Needs InitStates to have run, as currentState is null before that.
    /// </summary>
    public void TransitionState(HarvesterState newState)
    {
        currentState.ExitState();
        currentState = newState;
        currentState.EnterState();
    }

    public void StopAction()
    {
        currentState.StopAction();
    }
}
