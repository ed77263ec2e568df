/*
 * Switches a UI setup in one call: it disables the listed objects, enables the others, then
 * activates one GUIActivator and deactivates another.
 */
using UnityEngine;

public class UIAnimationStates : MonoBehaviour
{
    [SerializeField] private GUIActivator activate;
    [SerializeField] private GUIActivator deactivate;
    [SerializeField] private GameObject[] disableObjects;
    [SerializeField] private GameObject[] enableObject;

    public void SetState()
    {
        // Disabling runs first, so an object in both lists ends up active.
        foreach (var item in disableObjects)
        {
            item.SetActive(false);
        }
        foreach (var item in enableObject)
        {
            item.SetActive(true);
        }
        activate.ActivateUI();
        deactivate.ActivateUI(false);
    }
}
