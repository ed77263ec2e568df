/*
 * Plays the camera move sound on each entry into its Animator state. The audio controller is
 * fetched lazily and looked up again while it is missing, and without one the sound is skipped.
 */
using UnityEngine;

public class HangarCameraMoveUpAnimationAudio : StateMachineBehaviour
{
    private BuildInspectAudioController audioController;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if (audioController == null && !GetAudioController())
        {
            return;
        }

        audioController.MoveUpOrDown();
    }

    public bool GetAudioController()
    {
        audioController =
            DependenciesContainerHangar.Instance.HangarAudioController;;

        return audioController != null;
    }
}
