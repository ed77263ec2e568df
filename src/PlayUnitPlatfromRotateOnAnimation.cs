/*
 * Animator state behaviour that plays the left or right platform rotation sound when its state is
 * entered. On the first entry, and again if the controller is missing or destroyed, it fetches the
 * hangar audio controller and builds a table that maps each direction to that controller's method.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

public class PlayUnitPlatfromRotateOnAnimation : StateMachineBehaviour
{
    private enum Sounds
    {
        LEFT,
        RIGHT
    }

    [SerializeField]
    private Sounds sound;
    private BuildInspectAudioController audioController = null;
    private Dictionary<Sounds, System.Action> SoundDict;

    private void SetSounds()
    {
        audioController = DependenciesContainerHangar.Instance.HangarAudioController;
        SoundDict = new Dictionary<Sounds, System.Action>()
        {
            { Sounds.LEFT, audioController.PlatformLeft },
            { Sounds.RIGHT, audioController.PlatformRight }
        };
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!audioController)
        {
            SetSounds();
        }
        SoundDict[sound].Invoke();
    }
}
