using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store's part table: a type button shows the parts of that type on sale up to the player's
/// tier in a row, a tapped part is previewed on the item lift, and the lift's model is swapped here.
/// </summary>
public class UnitPartSelector : MonoBehaviour
{
    [SerializeField] private ItemShopState itemShopState;
    [SerializeField] private UnitPartForShopUI unitPartPrefab;
    [SerializeField] private Transform unitPartsParent;
    [SerializeField] private float distanceBetweenParts = 1;
    [SerializeField] private Transform itemLocation;
    /// <summary>
    /// The part types in the order of the type buttons; the first is shown on opening.
    /// </summary>
    [SerializeField] private UnitPartType[] partTypes;

    private GameObject itemModel;
    private Action finishAction;

    private void Start()
    {
        UnitPartsInterpeter interpeter = DependenciesContainer.Instance.UnitPartsInterpeter;
        if (interpeter.Ready)
            ResetTypePosition();
        else
            interpeter.OnUnitsPartsLoaded += ResetTypePosition;
    }

    /// <summary>
    /// Shows the parts of the type at this place among the type buttons.
    /// </summary>
    public void SelectType(int index)
    {
        foreach (Transform child in unitPartsParent)
        {
            Destroy(child.gameObject);
        }

        List<UnitPartDataModel> parts = DependenciesContainer.Instance.UnitPartsInterpeter.ShopUnitParts(partTypes[index]);
        for (int i = 0; i < parts.Count; i++)
        {
            UnitPartForShopUI entry = Instantiate(unitPartPrefab, unitPartsParent);
            entry.name = parts[i].Name;
            entry.transform.localPosition = new Vector3(i * distanceBetweenParts, 0, 0);
            entry.Init(this, parts[i], partTypes[index]);
            entry.GetComponent<Button>().onClick.AddListener(entry.OnUnitPartClick);
        }
    }

    /// <summary>
    /// Back to the first part type.
    /// </summary>
    public void ResetTypePosition()
    {
        SelectType(0);
    }

    /// <summary>
    /// Shows the part on the lift with its name, and makes it what the Buy button buys. The finish
    /// action, run once the lift takes the part, makes its entry stand out in the row.
    /// </summary>
    public void PreviewUnitPart(UnitPartDataModel unitPart, bool showAtStart)
    {
        finishAction = () =>
        {
            foreach (Transform entry in unitPartsParent)
                entry.localScale = entry.name == unitPart.Name ? Vector3.one * 1.2f : Vector3.one;
        };
        itemShopState.ChangeAction(unitPart, showAtStart, () => ClearFinishAction(true));
    }

    /// <summary>
    /// Drops the pending finish action of a preview, running it first when asked.
    /// </summary>
    public void ClearFinishAction(bool invoke)
    {
        if (invoke)
            finishAction?.Invoke();
        finishAction = null;
    }

    /// <summary>
    /// Replaces the model on the lift with the part's model.
    /// </summary>
    public void ChangeUnitPart(UnitPartDataModel unitPart)
    {
        if (itemModel != null)
            Destroy(itemModel);
        itemModel = Instantiate(unitPart.Prefab, itemLocation);
        itemModel.transform.localPosition = Vector3.zero;
    }
}
