/*
 * Focused state of a constructor slot button. Entering focuses the constructor and makes it the
 * dock's selected squad, selecting or reselecting focuses it again, and deselecting makes it lose
 * focus. Setup activates the button and wires the constructor's death and attack events to it.
 */
using UnityEngine;

public class ConstructorSquadButtonFocusedState : ConstructorSquadButtonState
{
    private ConstructorSquadButtonKilledState killedState;
    
    public override void DeSelect()
    {
        button.Constructor.LoseFocus();
    }

    public override void EnterState()
    {
        FocusSquad(constructor);
        squadDock.SelectedSquad = constructor;
    }

    public override void ExitState()
    {
        
    }

    public override void ReSelect()
    {
        FocusSquad(constructor);
    }

    public override void Select()
    {
        FocusSquad(constructor);
    }

    public override void UpdateState()
    {
        
    }

    /// <summary>
    /// InitInArena subscribes the death handler and calls Activate, once.
    /// </summary>
    protected override void AwakeState()
    {
        killedState = GetComponent<ConstructorSquadButtonKilledState>();
        InitInArena ();
    }
    
    private void InitInArena ()
	{
		// Subscribed during InitState, before any state is entered, so the constructor's death
		// moves the button to the killed state whichever state is current.
		constructor.OnBeforeSquatDies += (constructorIndex) => { TransitionState (killedState); };
		button.Activate (constructor);
		constructor.OnStartUnderAttack += () => { button.SetStartAttack (); };
		constructor.OnStopUnderAttack += () => { button.SetStopAttack (); };
	}
}
