/*
 * Looks up the purchase endpoints on DependenciesContainer.Instance.ServerAPI and forwards each
 * call to the PurchaseDataServer that Awake adds to this GameObject. Calls made before Awake find
 * no server.
 */
using System;
using UnityEngine;

public class PurchaseDataService : DataService
{
	private PurchaseDataServer purchaseDataServer;

	private void Awake()
	{
		purchaseDataServer = gameObject.AddComponent<PurchaseDataServer>();
	}

	public void GetUserPurchases(Action<PurchaseDataModel[]> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.GetUserPurchases;
		purchaseDataServer.GetUserPurchases(url, successHandler, failureHandler);
	}

	public void CreatePurchase(CreatePurchaseRequest createPurchaseRequest, Action<PurchaseDataModel> successHandler, Action<string> failureHandler)
	{
		var url = DependenciesContainer.Instance.ServerAPI.CreatePurchase;
		purchaseDataServer.CreatePurchase(url, createPurchaseRequest, successHandler, failureHandler);
	}
}
