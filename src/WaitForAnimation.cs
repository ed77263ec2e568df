/*
 * Yield instruction that holds a coroutine until an Animator layer's current state reaches a
 * normalized time, with optional conditions on the state's name.
 */
using UnityEngine;

public class WaitForAnimation : CustomYieldInstruction
{
    Animator animator;
    string expectedStateName = string.Empty;
    string unexpectedStateName = string.Empty;
    int layer = 0;
    float normalizedTime = 1;
    public WaitForAnimation(Animator animator, float normalizedTime = 1, int layer = 0, string expectedStateName = "", string unexpectedStateName = "")
    {
        this.animator = animator;
        this.normalizedTime = normalizedTime;
        this.expectedStateName = expectedStateName;
        this.unexpectedStateName = unexpectedStateName;
        this.layer = layer;
    }
    public override bool keepWaiting
    {
        get
        {
            var stateInfo = animator.GetCurrentAnimatorStateInfo(layer);
            // Waiting ends only when the name test passes and normalizedTime has reached the
            // target; with the default of 1, that means one full play of the state.
            return !CheckNames(stateInfo) || stateInfo.normalizedTime < normalizedTime;
        }
    }
    /// <summary>
    /// Passes when no names are given or the expected state is current. With only an unexpected
    /// name set, it passes for any other state. When an expected name is set, the unexpected name
    /// is never checked.
    /// </summary>
    private bool CheckNames(AnimatorStateInfo info)
    {
        if (expectedStateName == string.Empty && unexpectedStateName == string.Empty)
            return true;

        if (info.IsName(expectedStateName))
            return true;

        if (!info.IsName(unexpectedStateName) && expectedStateName == string.Empty)
            return true;
        return false;
    }
}
