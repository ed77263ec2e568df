/*
 * Base class for input handlers. Awake caches the field group and camera from the dependency
 * container. SelectField casts a ray from the mouse position: a hit on a squat's collider gives
 * the field that squat stands on, any other hit gives the field at the hit point, and no hit gives
 * null.
 */
using UnityEngine;

public abstract class InputBase : MonoBehaviour
{
    protected FieldGroup fieldGroup;
    protected Camera mainCamera;

    /// <summary>
    /// Subclasses rely on these cached references, so any Awake they declare must still lead to
    /// this one running.
    /// </summary>
    protected void Awake()
    {
        fieldGroup = DependenciesContainerMainGame.Instance.FieldGroup;
        mainCamera = DependenciesContainerMainGame.Instance.MainCamera;
    }

	protected Field SelectField()
	{
        Field field = fieldGroup.GetField(mainCamera.ScreenPointToRay(Input.mousePosition));
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity))
        {
            GameObject hitObject = hit.collider.gameObject;
            Squat squat = hitObject.GetComponent<Squat>();
            if (squat != null)
            {
                return squat.CurrentField;
            }
            else
            {
                return fieldGroup.GetField(hit.point);
            }
        }
        return null;
    }
}
