/*
 * Counts blocking requests and keeps the assigned Input component disabled while any remain. For
 * example, true, true, false leaves a count of 1, so input stays disabled.
 */
using UnityEngine;

public class InputUIDisabler : MonoBehaviour
{
    [SerializeField] private MonoBehaviour Input;

    private int moveBlockers;

    public void BlockMovement(bool value)
    {
        if (value)
            moveBlockers++;
        else
            moveBlockers--;

        if (moveBlockers < 0) moveBlockers = 0;

        if (moveBlockers > 0)
            Input.enabled = false;
        else
            Input.enabled = true;
    }
}
