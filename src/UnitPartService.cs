/*
 * Each call adds a new UnitPartServer to this GameObject and passes it the unit-parts URL from the
 * server API settings.
 */
using UnityEngine;

public class UnitPartService : DataService
{
    public void GetUnitParts(System.Action<UnitPartDataModel[]> successHandler, System.Action<string> failureHandler)
    {
        string url = DependenciesContainer.Instance.ServerAPI.GetUnitParts;
        gameObject.AddComponent<UnitPartServer>().GetUnitParts(url, successHandler, failureHandler);
    }
}
