using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// hadles all the UI windows
/// </summary>
public class UIStateMachine : StateMachine<UIStates, UIState>
{
    [Space(10)]
    [SerializeField] UIState[] StartingStates;

    private CanvasManager translator;

    void Start()
    {
        // Fetched before Init because InitState hands it to every state.
        translator = GetComponent<CanvasManager>();
        
        Init(StartingStates);
        // Runs after Init, so the first state's EnterState already has its CanvasManager.
        SetState(startState);
    }

    /// <summary>
    /// Initialize the state machine with the states provieded
    /// </summary>
    /// <param name="states">array of states, can't be null or contains null afterwards!</param>
    public override void Init(UIState[] states)
    {
        base.Init(states);

        // Null entries are skipped; base.Init has already registered the states.
        for (int i = 0; i < StartingStates.Length; i++)
        {
            InitState(StartingStates[i]);
        }
    }
    /// <summary>
    /// initialize a state
    /// </summary>
    /// <param name="state">State to init</param>
    private void InitState(UIState state)
    {
        if (state != null)
        {
            state.Init(this, translator);
        }
    }
    /// <summary>
    /// changes a state if possible
    /// </summary>
    /// <param name="newState">the new state to change to</param>
    public void ChangeState(UIStates newState)
    {
        SetState(newState);
    }
}
