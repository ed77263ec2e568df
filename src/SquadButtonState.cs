/*
 * Base for every squad slot button state component. InitState copies the dock's army structure,
 * player input and animation parameters, plus the button's animator, icon and UI button, then
 * calls AwakeState so subclass setup can use them. State changes go through the owning state
 * machine. FocusSquad blocks player input until the squad's focus callback switches it back to
 * squad control.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class SquadButtonState : MonoBehaviour, ISquadButton
{
    protected SquadDock squadDock;
    protected int slotIndex;
    protected Image icon;
    protected Button uiButton;
    protected SquadDockAnimParams squadDockAnimParams;
    protected Animator animator;
    protected PlayerInput2 playerInput;
    protected ArmyStructure armyStructure;

    protected abstract SquadButton SquadButton { get; }
    protected abstract SquadButtonStateMachine SquadButtonStateMachine { get; }

    #region State functions
    protected abstract void AwakeState();
    public abstract void EnterState();
    public abstract void ExitState();
    public abstract void UpdateState();
    #endregion State functions
    #region StateMachine Functions
    public abstract void Select();

    public abstract void DeSelect();

    public abstract void ReSelect();
    #endregion

    protected void InitState(SquadDock squadDock, int slotIndex)
    {
        this.squadDock = squadDock;
        armyStructure = squadDock.ArmyStructure;
        playerInput = squadDock.PlayerInput;
        this.slotIndex = slotIndex;
        squadDockAnimParams = squadDock.SquadDockAnimParams;
        animator = SquadButton.Animator;
        icon = SquadButton.Icon;
        uiButton = SquadButton.UIButton;
        // Runs last, so overrides see every copied field. It happens during the state machine's
        // Init, before any state is entered.
        AwakeState();
    }

    public void TransitionState(SquadButtonState newState)
    {
        // Delegates to the owning machine, which exits its current state before entering the new
        // one.
        SquadButtonStateMachine.TransitionState(newState);
    }

    protected void FocusSquad(Squat squad)
    {
        // Input is blocked first; the callback given to SetFocus later restores ControlSquad, at
        // whatever point Squat calls it.
        playerInput.Block();
        squad.SetFocus(() => playerInput.PlayerInputState = PlayerInputState.ControlSquad);
    }
}
