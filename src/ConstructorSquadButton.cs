/*
 * Dock button for the constructor. Init stores the constructor and initializes the base button as
 * always active, then initializes the required state machine component with the same dock and
 * slot.
 */
using UnityEngine;

[RequireComponent(typeof(ConstructorSquadButtonStateMachine))]
public class ConstructorSquadButton : SquadButton
{
    private ConstructorSquadButtonStateMachine stateMachine;
    private Constructor constructor;


    protected override SquadButtonStateMachine StateMachine => stateMachine;

    public override Squat Squad { get => constructor;
        set
        {
            // A value that is not a Constructor leaves the field null and is only logged.
            constructor = value as Constructor;
            if (constructor == null)
                Debug.LogError("Wrong Squad type");
        }
    }
    public Constructor Constructor { get => constructor; set => constructor = value; }

    public void Init(SquadDock squadDock, int slotIndex, Constructor constructor)
    {
        this.constructor = constructor;
        
        stateMachine = GetComponent<ConstructorSquadButtonStateMachine>();

        InitButton(squadDock, slotIndex, true);

        stateMachine.Init(this, squadDock, slotIndex, constructor);
    }
}
