/*
 * Base for hangar screen states: it holds the state machine, the camera Animator and the audio
 * controller, and on entry it sets the music location configured for the state. The trigger and
 * parameter names are shared with the camera and UI Animators. Derived states supply the
 * transition times and the camera move that runs before they are entered.
 */
using UnityEngine;

public abstract class HangarState : State<HangarStateType>
{
    /// <summary>
    /// Passed to the audio controller on each entry.
    /// </summary>
    [SerializeField] private int musicLocation;

    [SerializeField]
    private HangarStateMachine hangarStateMachine;

    protected HangarStateMachine HangarStateMachine
    {
        get { return hangarStateMachine; }
    }

    [SerializeField]
    protected Animator buildInspectCameraAnimator;

    protected BuildInspectAudioController audioController;

    protected const string closeUpToOverviewAnimationTrigger = "Back";
    protected const string closeUpAnimationParameterKey = "Area";

    protected const string toBuildAnimationTrigger = "ToBuild";
    protected const string buildToOverviewTrigger = "ToOverview";
    protected const string constructorToBuildTrigger = "ConstructorToBuild";
    protected const string overviewToConstructorTrigger = "ToConstruct";

    protected const string uiAnimationsKey = "InScreen";

    private void Awake()
    {
        audioController = DependenciesContainerHangar.Instance.HangarAudioController;
    }

    public override void EnterState(HangarStateType oldState)
    {
        base.EnterState(oldState);
        if (audioController != null)
        {
            audioController.SetMusicLocation(musicLocation);
        }
    }

    public abstract float GetTransitionTime(HangarStateType state);

    public abstract void MoveToState(HangarStateType oldState);
}
