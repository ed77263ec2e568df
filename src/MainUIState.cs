/*
 * Drives the main gameplay UI: entering hides every canvas, unblocks movement, shows the main,
 * map, player health and notifications-button canvases and fires the inspector event; leaving
 * hides only the map, and the build request switches the state machine to Build.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using Elnevik.Utilities;

public class MainUIState : UIState {
    [SerializeField] private UnityEvent stateEnter;

    #region Properties
    public override UIStates StateName { get { return UIStates.Main; } }
    #endregion 

    #region Constructor
    public MainUIState() {
    }
    #endregion 

    #region UIState
    public override void EnterState(UIStates oldState)
    {
        base.EnterState(oldState);
        // Clearing first leaves only the four canvases below visible, whatever the old state
        // showed.
        this.CanvasManager.SetActiveAllCanvases(false);
        input.BlockMovement(false);
        SetCanvas(Canvases.Main, true);
        SetCanvas(Canvases.Map, true);
        SetCanvas(Canvases.PlayerHealth, true);
        SetCanvas(Canvases.NotificationsButton, true);

        stateEnter.Invoke();
    }
    public override void LeaveState(UIStates newState) {
        base.LeaveState(newState);
        SetCanvas(Canvases.Map, false);
    }

    public void ActivateBuildCanvas() {
        if (!IsActive) { return; }

        this.StateMachine.ChangeState(UIStates.Build);
    }
    #endregion 
}
