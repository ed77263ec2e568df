/*
 * Shows one selectable part in the blueprint hangar and asks the blueprint state to switch to it
 * when it is tapped or clicked. Init spawns the part's model as a child and caches the main
 * camera, so Init must run before any input arrives. Every frame, unless a popup is open, a ray is
 * cast from the click or the first touch. Only a hit on this object's own collider starts the
 * SwitchUnitPart coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnitpartForBlueprintUI : MonoBehaviour
{
    BlueprintHangarState blueprintState;
    UnitPartDataModel posibleUnitPart;

    [SerializeField]
    Material inAccesibleStateMaterial;

    bool hasTouched = false;

    Camera camera = null;

    [SerializeField]
    private int rayDistance = 1000;

    public void Init(BlueprintHangarState blueprintState, UnitPartDataModel posibleUnitPart, UnitPartType type)
    {
        this.blueprintState = blueprintState;
        this.posibleUnitPart = posibleUnitPart;

        GameObject instance;

        // For arms, only the first child of the prefab's first child is spawned instead of the
        // whole prefab.
        if (type == UnitPartType.Arms)
            instance = Instantiate(posibleUnitPart.Prefab.transform.GetChild(0).GetChild(0).gameObject, transform);

        else
            instance = Instantiate(posibleUnitPart.Prefab, transform);

        // Reset so the model sits at this object's origin with no rotation.
        instance.transform.localPosition = new Vector3();
        instance.transform.localRotation = Quaternion.identity;

        camera = DependenciesContainerHangar.Instance.MainCamera.GetComponent<Camera>();

    }

    void Update()
    {
        if (PopUpHandler.Instance.PopupActive)
            return;

        // A touch is also reported as a mouse click, and the touch branch below handles it.
        if (Input.GetMouseButtonDown(0) && Input.touchCount == 0)
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, rayDistance))
            {
                UnitpartForBlueprintUI partclickHandler = hit.collider.GetComponent<UnitpartForBlueprintUI>();

                // Every instance casts the same ray on each click, so the gameObject check leaves
                // only the instance that was hit to react.
                if (partclickHandler != null && hit.collider.gameObject == gameObject)
                {
                    StartCoroutine(blueprintState.SwitchUnitPart(posibleUnitPart, transform));
                }
                  
            }
        }

        // hasTouched allows one switch per touch: it stays set while any finger is down and clears
        // only when all fingers are lifted.
        if (Input.touchCount > 0 && !hasTouched)
        {
            Ray ray = camera.ScreenPointToRay(Input.touches[0].position);

            // Now you can test for a hit with the trajectory of the ray
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, rayDistance))
            {
                UnitpartForBlueprintUI partclickHandler = hit.collider.GetComponent<UnitpartForBlueprintUI>();

                if (partclickHandler != null && hit.collider.gameObject == gameObject)
                {
                    StartCoroutine(blueprintState.SwitchUnitPart(posibleUnitPart, transform));
                    hasTouched = true;
                }

            }
        }
        else if (Input.touchCount == 0)
        {
            hasTouched = false;
        }
    }
}
