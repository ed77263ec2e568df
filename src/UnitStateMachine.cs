/*
 * Holds one active UnitState. Awake enters the inspector-set initial state if there is one.
 * Transition calls ExitState on the current state before EnterState on the new one, and passing
 * the current state makes it exit and then re-enter.
 */
using UnityEngine;

public class UnitStateMachine : MonoBehaviour
{
    [SerializeField]
    UnitState initialState;

    private UnitState currentState;

    protected void Awake ()
    {
        currentState = initialState;
        if (currentState != null)
            currentState.EnterState ();
    }

    public void Transition(UnitState newState)
    {
        if (currentState != null)
		    currentState.ExitState ();
		
        currentState = newState;
        currentState.EnterState ();
    }
}
