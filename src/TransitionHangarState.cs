/*
 * A waiting state between two others. SetNextState must store the target and delay before
 * EnterState runs. EnterState's coroutine then blocks input for the delay, unblocks it and asks
 * the state machine for the stored target.
 */
using System.Collections;
using UnityEngine;

public class TransitionHangarState : HangarState
{
    private float transitionTime;

    private HangarStateType nextState;

    public override bool IsTransitionState => true;

    public void SetNextState(HangarStateType nextState, float transitionTime)
    {
        this.nextState = nextState;
        this.transitionTime = transitionTime;
    }

    public override HangarStateType StateName => HangarStateType.Transition;

    public override bool CanTransition(HangarStateType newState)
    {
        // Any state may follow, and this state adds no transition time of its own.
        return true;
    }

    public override float GetTransitionTime(HangarStateType state)
    {
        return 0f;
    }

    public override void MoveToState(HangarStateType oldState)
    {}

    public override void EnterState(HangarStateType oldState)
    {
        StartCoroutine(SwitchDelayed());
    }

    private IEnumerator SwitchDelayed()
    {
        SetBlocked(true);
        yield return new WaitForSeconds(transitionTime);
        SetBlocked(false);
        HangarStateMachine.ChangeState(nextState);
    }    
}
