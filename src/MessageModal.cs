using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up showing a message, with an optional action run on confirm.
/// </summary>
public class MessageModal: MonoBehaviour
{
    [SerializeField]
    private Text messageText;

    private Action confirmed;

    public void Open(string message)
    {
        Open(message, null);
    }

    public void Open(string message, Action confirmed)
    {
        // Replaces any pending action from an earlier Open.
        this.confirmed = confirmed;
        messageText.text = message;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        confirmed = null;
        gameObject.SetActive(false);
    }

    public void OnConfirm()
    {
        // Close runs before the action, so an action that reopens the modal leaves it open.
        Action confirmed = this.confirmed;
        Close();
        if (confirmed != null)
        {
            confirmed();
        }
    }
}
