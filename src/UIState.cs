using System.Collections;
using UnityEngine;

/// <summary>
/// Represents a state in the UIStateMachine
/// </summary>
public abstract class UIState : State<UIStates>
{
    /// <summary>
    /// Changes only at the end of the frame after Enter or Leave, so input handlers in the
    /// transition frame still see the previous value.
    /// </summary>
    public bool IsActive { get; private set; }

    protected InputUIDisabler input;

    public UIStateMachine StateMachine { get; private set; }
    protected CanvasManager CanvasManager;

    private void Awake()
    {
        IsActive = false;
        input = GetComponent<InputUIDisabler>();
        
    }
    /// <summary>
    /// Init a reference to the state manager and its translator
    /// </summary>
    /// <param name="stateMachine">the state machine managing the state</param>
    /// <param name="canvases">the translator of the state machine</param>
    public void Init(UIStateMachine stateMachine, CanvasManager canvases)
    {
        // Must run before the first EnterState, because SetCanvas needs CanvasManager.
        this.StateMachine = stateMachine;
        this.CanvasManager = canvases;
    }
    /// <returns>True - as all states can transition to any other</returns>
    public override bool CanTransition(UIStates newState)
    {
        return true;
    }

    #region State overrides
    public override void EnterState(UIStates oldState)
    {
        //This only should take effect one frame into the scene view
        StartCoroutine(SetStateActive(true));
    }
    public override void LeaveState(UIStates newState)
    {
        // The coroutine needs an active GameObject; StartCoroutine does not run on an inactive
        // one.
        StartCoroutine(SetStateActive(false));
    }
    #endregion

    /// <summary>
    /// Set the view of a canvas
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="active"></param>
    protected void SetCanvas(Canvases canvas, bool active)
    {
        // Throws when the canvas is not registered, since Transelate then returns null.
        CanvasManager.Transelate(canvas).SetActive(active);
    }

    /// <summary>
    /// Set the state as active UIState
    /// </summary>
    /// <param name="active"></param>
    private IEnumerator SetStateActive(bool active)
    {
        //Wait one frame before continuing (to allow the state machine to set current state)
        yield return new WaitForEndOfFrame();
        IsActive = active;
    }

}
