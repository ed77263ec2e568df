/*
 * Base MonoBehaviour that subclasses use to set an Animator's parameters, either at once or after
 * a delay run as a coroutine. The delayed setters store their coroutine in one shared field. A
 * later delayed call can therefore stop the most recent pending one, and only when asked to.
 * SetTrigger clears every trigger first so no earlier trigger fires alongside the new one.
 * OnFinishAnimation is a coroutine the caller starts to run a callback once a named state is
 * current and that state's length has passed.
 */
using System;
using System.Collections;
using UnityEngine;

public class AnimatorController : MonoBehaviour
{
    /// <summary>
    /// Holds only the latest delayed coroutine from any of the four setters; older ones started
    /// without cancellation keep running untracked and still apply their value.
    /// </summary>
    private Coroutine currentRoutine = null;

    protected bool CheckName(Animator currentAnimator,  string checkedState, int layer = 0)
    {
        return currentAnimator.GetCurrentAnimatorStateInfo(layer).IsName(checkedState);
    }
    protected void ResetAllTriggers(Animator currentAnimator)
    {
        foreach(var parameter in currentAnimator.parameters)
        {
            if(parameter.type == AnimatorControllerParameterType.Trigger)
            {
                currentAnimator.ResetTrigger(parameter.name);
            }
        }
    }
    protected void SetTrigger(Animator currentAnimator, string argument, float waitTime = 0, bool cancelCurrentRoutine = false)
    {
        // The reset happens at once even when the trigger itself is delayed, so triggers already
        // set on this animator are cleared now.
        ResetAllTriggers(currentAnimator);

        // A waitTime of zero or less sets the value in the same frame, and cancelCurrentRoutine is
        // then ignored.
        if (waitTime > 0)
        {
            // The stopped routine may belong to any of the four setters, since they share one
            // field.
            if (currentRoutine != null && cancelCurrentRoutine) StopCoroutine(currentRoutine);
            currentRoutine = StartCoroutine(SetTriggerCoroutine(currentAnimator, argument, waitTime));

        }
        else
        {
            currentAnimator.SetTrigger(argument);
        }
    }
    protected void SetBool(Animator currentAnimator, string argument, bool isEnabled = false, float waitTime = 0, bool cancelCurrentRoutine = false)
    {
        if (waitTime > 0)
        {
            if (currentRoutine != null && cancelCurrentRoutine) StopCoroutine(currentRoutine);
            currentRoutine = StartCoroutine(SetBoolCoroutine(currentAnimator, argument, isEnabled, waitTime));

        }
        else
        {
            currentAnimator.SetBool(argument, isEnabled);
        }
    }
    protected void SetFloat(Animator currentAnimator, string argument, float value = 0, float waitTime = 0, bool cancelCurrentRoutine = false)
    {
        if (waitTime > 0)
        {
            if (currentRoutine != null && cancelCurrentRoutine) StopCoroutine(currentRoutine);
            currentRoutine = StartCoroutine(SetFloatCoroutine(currentAnimator, argument, value, waitTime));

        }
        else
        {
            currentAnimator.SetFloat(argument, value);
        }
    }
    protected void SetInteger(Animator currentAnimator, string argument, int value = 0, float waitTime = 0, bool cancelCurrentRoutine = false)
    {
        if (waitTime > 0)
        {
            if (currentRoutine != null && cancelCurrentRoutine) StopCoroutine(currentRoutine);
            currentRoutine = StartCoroutine(SetIntegerCoroutine(currentAnimator, argument, value, waitTime));

        }
        else
        {
            currentAnimator.SetInteger(argument, value);
        }
    }

    /// <summary>
    /// With an empty name, the length comes from whatever state is current when the coroutine
    /// starts. The wait is the state's full length as read at that moment, not the time remaining,
    /// so a state already halfway through still waits its whole length.
    /// </summary>
    protected IEnumerator OnFinishAnimation(Animator currentAnimator, int layer = 0, string animation ="", Action OnFinish = null)
    {
        if(animation != string.Empty)
            yield return new WaitUntil(() => CheckName(currentAnimator, animation, layer));

        yield return new WaitForSeconds(currentAnimator.GetCurrentAnimatorStateInfo(layer).length);

        if(OnFinish != null)
        {
            OnFinish.Invoke();
        }
    }

    /// <summary>
    /// The four private routines differ only in the Animator setter they call after the delay; the
    /// value they apply is the one passed when they were started.
    /// </summary>
    IEnumerator SetTriggerCoroutine(Animator currentAnimator, string argument, float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);
        currentAnimator.SetTrigger(argument);
    }
    IEnumerator SetBoolCoroutine(Animator currentAnimator, string argument, bool isEnabled = false, float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);
        currentAnimator.SetBool(argument, isEnabled);

    }
    IEnumerator SetFloatCoroutine(Animator currentAnimator, string argument, float value = 0, float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);
        currentAnimator.SetFloat(argument, value);

    }
    IEnumerator SetIntegerCoroutine(Animator currentAnimator, string argument, int value = 0, float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);
        currentAnimator.SetInteger(argument, value);
    }

}
