using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Represents an abstract state in a state machine
/// The state machine can change between different states
/// </summary>
/// <typeparam name="TStateName">The states of the state machine</typeparam>
public abstract class State<TStateName> : MonoBehaviour where TStateName:struct,IConvertible
{
    /// <summary>
    /// While true, SetState refuses to leave this state. Entering it is not checked.
    /// </summary>
    private bool blocked;
    public abstract TStateName StateName { get; }

    /// <summary>
    /// Return if a state can transition into the target state
    /// </summary>
    /// <param name="newState">target state</param>
    /// <returns>if the state can transition or not</returns>
    public abstract bool CanTransition(TStateName newState);

    /// <summary>
    /// Is this a state where only one state can exist regardless of the type of state it is
    /// </summary>
    public virtual bool IsTransitionState { get { return false; } }

    /// <summary>
    /// Is the state blocked to transition to
    /// </summary>
    public bool Blocked { get { return blocked; } }
    /// <summary>
    /// Static constructor for the State type.
    /// Confirms that its state type parameter is an enum
    /// </summary>
    static State()
    {
        // The generic constraints admit any convertible struct, so the enum rule is checked here,
        // once per closed type. A failure shows up as TypeInitializationException on first use.
        if (!typeof(TStateName).IsEnum)
        {
            throw new ArgumentException("The TStateName of State must be an enum");
        }
    }


    #region Functions

    /// <summary>
    /// Called when the state is entered
    /// </summary>
    /// <param name="oldState">The state changed from</param>
    public virtual void EnterState(TStateName oldState)
    {

    }
    /// <summary>
    /// Called before every frame while in the state
    /// </summary>
    public virtual void UpdateState()
    {

    }
    /// <summary>
    /// Called when the state is changed to another state
    /// </summary>
    /// <param name="newState">The state ot change to</param>
    public virtual void LeaveState(TStateName newState)
    {

    }

    protected void SetBlocked(bool blocked) {
        this.blocked = blocked;
        print(this.GetType().Name + " blocked = " + blocked);
    }
    #endregion

}
/// <summary>
/// Represents an abstract state machine
/// </summary>
/// <typeparam name="StatesEnum">The states the state machine uses</typeparam>
/// <typeparam name="StateType">The base type the states derives from</typeparam>
public abstract class StateMachine<StatesEnum, StateType> : MonoBehaviour
    where StatesEnum : struct, IConvertible
    where StateType : State<StatesEnum>
{
    /// <summary>
    /// The state the state-machine is currently in
    /// </summary>
    public StateType CurrentState { get; protected set; }
    /// <summary>
    /// The name/type of state the state-machine is currently in
    /// </summary>
    public StatesEnum CurrentStateName => CurrentState.StateName;



    [SerializeField] protected StatesEnum startState;
    [SerializeField] protected Transform StateContainer = null;

    /// <summary>
    /// One state per enum value. A later state with the same name replaces the earlier one.
    /// </summary>
    protected Dictionary<StatesEnum, StateType> States = new Dictionary<StatesEnum, StateType>();


    #region Functions
    /// <summary>
    /// Initialize the state machine with the states provieded
    /// </summary>
    /// <param name="states">array of states, can't be null or contains null afterwards!</param>
    public virtual void Init(StateType[] states)
    {
        // Each enum value must get a non-null state, or one error is logged. A null states array
        // throws in the foreach.
        StatesEnum[] enumVals = (StatesEnum[])Enum.GetValues(typeof(StatesEnum));
        bool[] foundStates = new bool[enumVals.Length];
        foreach (var state in states)
        {
            AddState(state);
            // Null entries are skipped both here and by AddState.
            if(state != null)
                for (int j = 0; j < enumVals.Length; j++)
                {
                    if (enumVals[j].Equals(state.StateName))
                    {
                        foundStates[j] = true;
                        break;
                    }
                }
        }
        for (int i = 0; i < enumVals.Length; i++)
        {
            if (foundStates[i] == false)
            {
                Debug.LogError("Not all states defined in the states enum have been initialised");
                // Logged once, however many values are missing.
                break;
            }
        }
    }

    /// <summary>
    /// Add a single state at runtime
    /// </summary>
    /// <param name="state">the state to add</param>
    protected virtual void AddState(StateType state)
    {
        if (state != null)
        {
            States[state.StateName] = state;
        }
    }

    /// <summary>
    /// set the state of this state machine
    /// </summary>
    /// <param name="name">the state</param>
    protected void SetState(StatesEnum name)
    {
        print(name);
        StatesEnum old;
        if (CurrentState != null)
        {
            // Refused requests return silently, so callers must compare CurrentStateName
            // afterwards to see whether anything changed.
            if(CurrentState.Blocked || !CurrentState.CanTransition(name))
            {
            return;
            }

            // LeaveState runs while CurrentState still holds the old state, so the old name is
            // read after it.
            CurrentState.LeaveState(name);
            old = CurrentStateName;
        }
        else
        {
            //null state
            old = new StatesEnum();
        }
        // On first entry oldState is default(StatesEnum), the enum's zero value. A name with no
        // registered state throws KeyNotFoundException. Requesting the current state leaves and
        // re-enters it.
        CurrentState = States[name];
        CurrentState.EnterState(old);
    }

    /// <summary>
    /// Makes the state machine work as state machine
    /// IMPORTANT: call this once per every frame
    /// </summary>
    public void UpdateState()
    {
        // Does nothing until the first SetState.
        if (CurrentState == null)
        {
            return;
        }

        CurrentState.UpdateState();
    }
    #endregion
}
