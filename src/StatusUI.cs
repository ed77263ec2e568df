/*
 * Shows matchmaking status by writing one of three inspector-set strings into a TextMeshPro label;
 * each setter replaces the whole text.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// UI that displays the current matchmaking state
/// </summary>
public class StatusUI : MonoBehaviour
{
    #region serialize fields
    /// <summary>
    /// Must be assigned in the inspector, since every setter writes to it.
    /// </summary>
    [SerializeField] private TextMeshProUGUI statusText = null;
    [SerializeField] private string connectingText;
    [SerializeField] private string lookingText;
    [SerializeField] private string creatingMatchText;
    #endregion

    #region custom methods

    public void SetConnectingText()
    {
        statusText.text = connectingText;
    }

    public void SetLookingText()
    {
        statusText.text = lookingText;
    }

    public void SetCreatingMatchText()
    {
        statusText.text = creatingMatchText;
    }
    #endregion
}
