using UnityEngine;

/// <summary>
/// Shows or hides a part of the GUI
/// </summary>
public class GUIActivator : MonoBehaviour
{
    public void ActivateUI(bool active = true)
    {
        gameObject.SetActive(active);
    }
}
