/*
 * Base for panels that slide a RectTransform to a point in coroutines. Open computes a per-frame
 * step from speedDuration and moves by it until the destination is reached. ChangeDirection reuses
 * the last step reversed. ongoingMovement is true while either runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 *  Allow smooth movement to UI part.
 **/

public partial class PanelMover : MonoBehaviour
{
    [SerializeField] protected float speedDuration;
    [SerializeField] protected bool useDuration;
    protected bool ongoingMovement = false;
    protected Vector3 step;

    #region AnimationMethods
    protected IEnumerator Open(RectTransform uiPart, Vector2 destination)
    {
        ongoingMovement = true;

        Vector2 moveVector = destination - (Vector2)uiPart.position;
        float distance = 1f;

        // With useDuration the step covers the distance in speedDuration seconds, otherwise
        // speedDuration is units per second. Example: 300 units over 0.5 s is 600/s, or 12 per
        // frame at deltaTime 0.02. deltaTime is sampled once, so later frames reuse that step.
        step = useDuration ? (Vector3)moveVector / speedDuration : (Vector3)moveVector.normalized * speedDuration;
        step *= Time.deltaTime;

        while (distance > 0)
        {
            Vector3 remaining = (Vector3)destination - uiPart.position;
            // The final move lands exactly on the destination instead of overshooting, which lets
            // distance reach zero and end the loop.
            uiPart.position += remaining.magnitude > step.magnitude ? step : remaining;
            distance = (uiPart.position - (Vector3)destination).magnitude;
            yield return null;
        }

        ongoingMovement = false;
    }

    protected IEnumerator ChangeDirection(RectTransform uiPart, Vector2 destination)
    {
        ongoingMovement = true;

        float distance = 1f;

        step = -step;

        while (distance > 0)
        {
            Vector3 remaining = (Vector3)destination - uiPart.position;
            uiPart.position += remaining.magnitude > step.magnitude ? step : remaining;
            distance = (uiPart.position - (Vector3)destination).magnitude;
            yield return null;
        }

        ongoingMovement = false;
    }
    #endregion
}
