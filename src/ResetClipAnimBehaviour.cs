using UnityEngine;

/// <summary>
/// When a state is left, its clip is restarted from time 0, so the next entry does not resume
/// mid-clip.
/// </summary>
public class ResetClipAnimBehaviour : StateMachineBehaviour
{
    private bool stopAnim;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        stopAnim = true;
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stopAnim)
        {
            // The flag limits this to one replay per entry, because Play can cause another exit.
            animator.Play(stateInfo.shortNameHash, layerIndex, 0);
            stopAnim = false;
        }
    }
}
