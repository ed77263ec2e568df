/*
 * Starts a DataServer GET coroutine whose response array is converted into UnitPartDataModel
 * objects before the success handler is called.
 */
using UnityEngine;

public class UnitPartServer : DataServer
{
    public void GetUnitParts(string url, System.Action<UnitPartDataModel[]> successHandler, System.Action<string> failureHandler)
    {
        StartCoroutine(
            DoGetRequest(
                url, (UnitPartResponse[] response) => successHandler.Invoke(UnitPartDataModel.FromUnitPartsResponse(response)),
                failureHandler));

    }
}
