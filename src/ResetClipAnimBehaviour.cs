using UnityEngine;

/// <summary>
/// When a state is left, its clip is restarted from time 0 once, so the next entry does not resume
/// mid-clip; the state is left at the exit after that.
/// </summary>
public class ResetClipAnimBehaviour : StateMachineBehaviour
{
    private bool stopAnim;
    private bool replaying;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The entry that the replay below causes does not arm it again, so the state can be left.
        stopAnim = !replaying;
        replaying = false;
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stopAnim)
        {
            // The flag limits this to one replay per entry, because Play can cause another exit.
            replaying = true;
            animator.Play(stateInfo.shortNameHash, layerIndex, 0);
            stopAnim = false;
        }
    }
}
