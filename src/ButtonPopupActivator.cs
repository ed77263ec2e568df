/*
 * Opens a confirm popup with the inspector-set title and message, running one serialized event on
 * confirm and the other on cancel.
 */
using UnityEngine;
using UnityEngine.Events;

public class ButtonPopupActivator : MonoBehaviour
{
    [SerializeField]
    protected string title;

    [SerializeField]
    protected string msg;

    [SerializeField]
    protected UnityEngine.Events.UnityEvent buttonEvent;

    [SerializeField]
    protected UnityEngine.Events.UnityEvent cancelEvent;

    /// <summary>
    /// Needs an enabled PopUpHandler, because its Instance is set only while it is enabled.
    /// </summary>
    public virtual void OpenPopup()
    {
        PopUpHandler.Instance.Confirm(buttonEvent.Invoke, cancelEvent.Invoke, null, true, title, msg);
    }
}
