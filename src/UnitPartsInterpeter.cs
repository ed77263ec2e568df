using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The catalogue of unit parts, requested from the server as soon as it is created; parts are looked up by id.
/// </summary>
public class UnitPartsInterpeter
{
    private readonly Dictionary<int, UnitPartDataModel> parts = new Dictionary<int, UnitPartDataModel>();

    public event Action OnUnitsPartsLoaded;

    public bool Ready { get; private set; }

    public UnitPartsInterpeter()
    {
        DependenciesContainer.Instance.UnitPartService.GetUnitParts(OnGetUnitPartsSuccess, message => Debug.LogError(message));
    }

    /// <summary>
    /// The part with this id, null when there is none.
    /// </summary>
    public UnitPartDataModel GetById(int id)
    {
        parts.TryGetValue(id, out UnitPartDataModel part);
        return part;
    }

    private void OnGetUnitPartsSuccess(UnitPartDataModel[] unitParts)
    {
        foreach (UnitPartDataModel part in unitParts)
        {
            parts[part.Id] = part;
        }
        Ready = true;
        OnUnitsPartsLoaded?.Invoke();
    }
}
