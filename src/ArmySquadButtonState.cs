/// <summary>
/// Base for army slot button states. Init stores the army button, its state machine and the slot's
/// data model, then InitState in the shared base copies the dock references and calls AwakeState.
/// Subclasses can therefore rely on all these fields from AwakeState onward.
/// </summary>
public abstract class ArmySquadButtonState : SquadButtonState 
{
    protected ArmySquadButton button;
    protected ArmySquadButtonStateMachine stateMachine;
    protected ArmyDataModel dataModel;

    protected override SquadButton SquadButton
    {
        get { return button; }
    }

    protected override SquadButtonStateMachine SquadButtonStateMachine
    {
        get { return stateMachine; }
    }

    public void Init(ArmySquadButton button, ArmySquadButtonStateMachine stateMachine, SquadDock squadDock,
                    int slotIndex, ArmyDataModel dataModel)
    {
        this.button = button;
        this.stateMachine = stateMachine;
        this.dataModel = dataModel;
        InitState(squadDock, slotIndex);
    }
}
