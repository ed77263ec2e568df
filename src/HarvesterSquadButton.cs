/*
 * Dock button for the harvester. Init stores the harvester and initializes the base button as
 * always active, then initializes the required state machine component with the same dock and
 * slot.
 */
using UnityEngine;

[RequireComponent(typeof(HarvesterSquadButtonStateMachine))]
public class HarvesterSquadButton : SquadButton
{
    private HarvesterSquadButtonStateMachine stateMachine;
    private Harvester harvester;


    protected override SquadButtonStateMachine StateMachine => stateMachine;

    public override Squat Squad
    {
        get => harvester;
        set
        {
            // A value that is not a Harvester leaves the field null and is only logged.
            harvester = value as Harvester;
            if (harvester == null)
                Debug.LogError("Wrong Squad type");
        }
    }
    public Harvester Harvester { get => harvester; set => harvester = value; }

    public void Init(SquadDock squadDock, int slotIndex, Harvester harvester)
    {
        this.harvester = harvester;

        stateMachine = GetComponent<HarvesterSquadButtonStateMachine>();

        InitButton(squadDock, slotIndex, true);

        stateMachine.Init(this, squadDock, slotIndex, harvester);
    }
}
