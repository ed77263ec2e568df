/// <summary>
/// Base for constructor slot button states. Init stores the constructor button, its state machine
/// and the constructor itself, then InitState copies the dock references and runs AwakeState.
/// Subclasses can therefore use these fields from AwakeState onward.
/// </summary>
public abstract class ConstructorSquadButtonState : SquadButtonState
{
    protected ConstructorSquadButton button;
    protected ConstructorSquadButtonStateMachine stateMachine;
    protected Constructor constructor;

    protected override SquadButton SquadButton
    {
        get { return button; }
    }

    protected override SquadButtonStateMachine SquadButtonStateMachine
    {
        get { return stateMachine; }
    }

    public void Init(ConstructorSquadButton button, ConstructorSquadButtonStateMachine stateMachine,
                    SquadDock squadDock, int slotIndex, Constructor constructor)
    {
        this.button = button;
        this.stateMachine = stateMachine;
        this.constructor = constructor;
        InitState(squadDock, slotIndex);
    }
}
