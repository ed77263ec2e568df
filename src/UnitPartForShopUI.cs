/*
 * Shows one shop part as a button. Init places a copy of the part's prefab under UnitPartLocation
 * and gives parts with Tier above 99 a different material. A click passes the stored part to the
 * selector's preview.
 */
using UnityEngine;

public class UnitPartForShopUI : MonoBehaviour
{
    UnitPartSelector unitPartSelector;
    UnitPartDataModel posibleUnitPart;

    [SerializeField] Material inAccesibleStateMaterial;
    [SerializeField] Transform UnitPartLocation;

    public void Init(UnitPartSelector shopUnitPartsUI, UnitPartDataModel posibleUnitPart, UnitPartType type)
    {
        unitPartSelector = shopUnitPartsUI;
        this.posibleUnitPart = posibleUnitPart;

        GameObject instance;

        if (type == UnitPartType.Arms)
        {
            // For arms, only the first child of the prefab's first child is copied, not the whole
            // prefab.
            instance = Instantiate(posibleUnitPart.Prefab.transform.GetChild(0).GetChild(0).gameObject, UnitPartLocation);
        }
        else
        {
            instance = Instantiate(posibleUnitPart.Prefab, UnitPartLocation);
        }


        // Zeroing the local pose places the copy exactly at UnitPartLocation, whatever offset the
        // prefab carried.
        instance.transform.localPosition = new Vector3();
        instance.transform.localRotation = Quaternion.identity;

        // Every MeshRenderer under the copy receives inAccesibleStateMaterial.
        if(posibleUnitPart.Tier > 99)
        {
            var meshes = instance.transform.GetComponentsInChildren<MeshRenderer>();

            for (int i = 0; i < meshes.Length; i++)
            {
                meshes[i].material = inAccesibleStateMaterial;
            }
        }
    }

    public void OnUnitPartClick()
    {
        // Needs Init to have run first, since both fields are set only there.
        unitPartSelector.PreviewUnitPart(posibleUnitPart, true);
    }
}
