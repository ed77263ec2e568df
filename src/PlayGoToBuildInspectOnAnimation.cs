/*
 * Animator state behaviour that plays one hangar camera sound when its state is entered, chosen by
 * the serialized sound value. The controller and the sound-to-method table are fetched from
 * DependenciesContainerHangar on the first entry. When startSkip is set, the first entry after
 * each enable is silent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class PlayGoToBuildInspectOnAnimation : StateMachineBehaviour
{
    private enum Sounds
    {
        Build,
        Inspect,
        ZoomIn,
        ZoomOut
    }

    [SerializeField]
    private bool startSkip;
    [SerializeField]
    private Sounds sound;
    private BuildInspectAudioController audioController = null;
    private Dictionary<Sounds, System.Action> SoundDict;
    private bool skipNext = false;

    private void SetSounds()
    {
        audioController = DependenciesContainerHangar.Instance.HangarAudioController;
        SoundDict = new Dictionary<Sounds, System.Action>()
        {
            { Sounds.Build, audioController.MoveUpOrDown },
            { Sounds.Inspect, audioController.GotoUpgradeRoom },
            { Sounds.ZoomIn, audioController.ZoomIn }
        };
    }

    /// <summary>
    /// Re-arms the skip every time the behaviour is enabled, not only once.
    /// </summary>
    private void OnEnable()
    {
        skipNext = startSkip;
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Unity's bool conversion also treats a destroyed controller as missing, so the lookup is
        // done again in that case.
        if (!audioController)
        {
            SetSounds();
        }
        if (skipNext)
        {
            skipNext = false;
            return;
        }
        SoundDict[sound].Invoke();
    }
}
