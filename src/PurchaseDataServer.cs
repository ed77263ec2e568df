/*
 * Runs purchase requests through the DataServer base coroutines and converts responses to
 * PurchaseDataModel before calling the success handlers.
 */
using System;
using UnityEngine;

public class PurchaseDataServer : DataServer
{
	public void GetUserPurchases(string url, Action<PurchaseDataModel[]> successHandler, Action<string> failureHandler)
	{
		// This GET overload delivers an array of responses, which is mapped element by element.
		StartCoroutine(DoGetRequest<PurchaseRespons>(url,
			(response) => { successHandler(PurchaseDataModel.FromPurchaseResponses(response)); },
			failureHandler));
	}

	public void CreatePurchase(string url, SignedModel createPurchaseRequest, Action<PurchaseDataModel> successHandler, Action<string> failureHandler)
	{
		// Posts the signed purchase and converts the single response it gets back.
		StartCoroutine(DoPostRequest<PurchaseRespons>(url, createPurchaseRequest, (response) =>
		{
			successHandler(PurchaseDataModel.FromPurchaseRespons(response));
		}, failureHandler));
	}
}
