using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's unit-part catalog: loads the parts from the server once, gives each its prefab from
/// the unit-part asset, marks the ones the player bought and files them by type, unit and tier.
/// </summary>
public class UnitPartsInterpeter
{
    /// <summary>
    /// Tiers the catalog holds; the blueprint screen asks for parts up to the player's tier.
    /// </summary>
    private const int nrOfTiers = 4;

    private readonly Dictionary<int, UnitPartDataModel> unitParts = new Dictionary<int, UnitPartDataModel>();
    private readonly PartTypeTree partTypeTree = new PartTypeTree(nrOfTiers);

    /// <summary>
    /// True once the parts are loaded; OnUnitsPartsLoaded is raised at the same moment.
    /// </summary>
    public bool Ready { get; private set; }

    public event Action OnUnitsPartsLoaded;

    /// <summary>
    /// Requests the parts at once; the container creates it on first use, after log-in.
    /// </summary>
    public UnitPartsInterpeter()
    {
        DependenciesContainer.Instance.UnitPartService.GetUnitParts(UnitPartsLoaded, message => Debug.LogError("Couldn't load the unit parts: " + message));
    }

    private void UnitPartsLoaded(UnitPartDataModel[] loaded)
    {
        UnitPartScriptebleObject catalog = DependenciesContainer.Instance.UnitPartScriptebleObject;
        foreach (UnitPartDataModel part in loaded)
        {
            part.Prefab = catalog.GetUnitPartPrefab(part.Name);
            unitParts[part.Id] = part;
            partTypeTree.AddUnitPart(part);
        }
        MarkPurchased();
        DependenciesContainer.Instance.PlayerDataModel.OnChangePurchasedUnitPartIds += MarkPurchased;

        Ready = true;
        OnUnitsPartsLoaded?.Invoke();
    }

    private void MarkPurchased()
    {
        int[] purchased = DependenciesContainer.Instance.PlayerDataModel.PurchasedUnitPartIds ?? new int[0];
        foreach (UnitPartDataModel part in unitParts.Values)
        {
            part.Purchased = Array.IndexOf(purchased, part.Id) >= 0;
        }
    }

    /// <summary>
    /// The part with this id, or null when the catalog has none.
    /// </summary>
    public UnitPartDataModel GetById(int id)
    {
        return unitParts.TryGetValue(id, out UnitPartDataModel part) ? part : null;
    }

    /// <summary>
    /// The parts of the type on sale up to the player's tier, for every unit type.
    /// </summary>
    public List<UnitPartDataModel> ShopUnitParts(UnitPartType type)
    {
        return partTypeTree.ShopUnitPartsList(type, DependenciesContainer.Instance.PlayerDataModel.tier);
    }

    /// <summary>
    /// The parts of the type a unit may take up to the tier: basic or bought, and with a model.
    /// </summary>
    public List<UnitPartDataModel> PosibleUnitParts(UnitPartType type, UnitType unitType, int tier, string unitPartName)
    {
        return partTypeTree.PosibleUnitParts(type, unitType, tier, unitPartName);
    }
}
