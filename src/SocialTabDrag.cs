/*
 * Disables map camera control during a tab drag and restores its prior state afterwards.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SocialTabDrag : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private bool startControllStatus = true; 
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Saving the state means a drag begun while the camera was already disabled leaves it
        // disabled.
        startControllStatus = FieldMapCamera.instance.enabled;
        FieldMapCamera.instance.enabled = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        FieldMapCamera.instance.enabled = startControllStatus;
    }
}
