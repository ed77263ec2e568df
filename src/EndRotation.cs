/*
 * Animator state behaviour that, when its state exits, reports its configured direction to the
 * UnitRotationAnimationHandler on the Animator's object.
 */
using UnityEngine;

public class EndRotation : StateMachineBehaviour
{
    [SerializeField]
    private BotRotations direction;
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.GetComponent<UnitRotationAnimationHandler>().AnimationEnd(direction);
    }
}
