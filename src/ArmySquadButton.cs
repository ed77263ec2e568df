/*
 * Dock button for an army slot. Init stores the slot's data model, then initializes the base
 * button and the required state machine component with the same dock and slot index.
 */
using UnityEngine;

[RequireComponent(typeof(ArmySquadButtonStateMachine))]
public class ArmySquadButton : SquadButton
{
    private ArmySquadButtonStateMachine stateMachine;
    private ArmyDataModel dataModel;
    private Army army;

    protected override SquadButtonStateMachine StateMachine => stateMachine;

    public override Squat Squad { get => army;
        set
        {
            // Any squad that is not an Army leaves the field null and is only logged.
            army = value as Army;
            if(army == null)
                Debug.LogError("Wrong Squad type");
        }
    }
    public Army Army { get => army; set => army = value; }

    public void Init(SquadDock squadDock, int slotIndex, ArmyDataModel dataModel)
    {
         this.dataModel = dataModel;

        stateMachine = GetComponent<ArmySquadButtonStateMachine>();

        // A null data model makes the button inactive, so its Select and DeSelect do nothing.
        InitButton(squadDock, slotIndex, dataModel != null);

        stateMachine.Init(this, squadDock, slotIndex, dataModel);
    }

    
}
