/// <summary>
/// Base for harvester button states. Init stores the button, its state machine and the harvester
/// for subclasses, then passes the dock and slot to the base InitState. The overrides expose these
/// typed fields to the base class.
/// </summary>
public abstract class HarvesterSquadButtonState : SquadButtonState
{
    protected HarvesterSquadButton button;
    protected HarvesterSquadButtonStateMachine stateMachine;
    protected Harvester harvester;

    protected override SquadButton SquadButton => button;

    protected override SquadButtonStateMachine SquadButtonStateMachine => stateMachine;

    public void Init(HarvesterSquadButton button, HarvesterSquadButtonStateMachine stateMachine, SquadDock squadDock, int slotIndex, Harvester harvester)
    {
        this.button = button;
        this.stateMachine = stateMachine;
        this.harvester = harvester;
        InitState(squadDock, slotIndex);
    }
}
