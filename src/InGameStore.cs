/*
 * A networked store component on Unity's UNET high-level API, with entry points for buying uranium
 * packs and insurance subscriptions and for trading resources. Purchase results go from the server
 * back to clients: a client calls CmdProcessPurchase, and on the server AcceptPurchase or
 * DeclinePurchase pass the outcome to every client through the matching ClientRpc.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class InGameStore : NetworkBehaviour {

    #region Buy

    /// <summary>
    /// Returns true in every case, unlike PurchaseController.IsInitialized, which waits for the
    /// store callback.
    /// </summary>
    public bool IsInitialized() {
        return true;
    }

    public void PurchaseUranium125() {
    }

    public void PurchaseUranium500() {
    }

    public void PurchaseUranium1500() {
    }

    public void PurchaseUranium2500() {
    }

    public void PurchaseUranium6500() {
    }

    public void PurchaseUranium12500() {
    }

    public void PurchaseUranium15000() {
    }

    public void PurchaseInsuranceSubscription1() {
    }

    public void PurchaseInsuranceSubscription3() {
    }

    public void PurchaseInsuranceSubscription7() {
    }

    public void PurchaseInsuranceSubscription14() {
    }

    public void PurchaseInsuranceSubscription30() {
    }

    public void PurchaseInsuranceSubscription180() {
    }

    public void PurchaseInsuranceSubscription365() {
    }

    private void BuyProductID(string productId) {
    }
    #endregion

    #region Trade
    /// <summary>
    /// [Client] limits TradeProduct to clients; called on a server it does not execute.
    /// </summary>
    [Client]
    void TradeProduct(CustomProductType productType, int amount) {
    }
    public void TradeInsuranceSubscription(InsuranceSubscriptionPurchase insurancePurchase) {
    }

    public void TradeIndividualInsurance(int amount) {
    }

    public void TradeBoost(int amount) {
    }

    #endregion

    #region Purchase Controller

    /// <summary>
    /// [Command] means a call made on a client runs on the server's copy of this object.
    /// </summary>
    [Command]
    public void CmdProcessPurchase(PurchaseDataModel model) {
    }
    /// <summary>
    /// Runs only on the server and forwards the model to every client through RpcAcceptPurchase.
    /// </summary>
    [Server]
    public void AcceptPurchase(PurchaseDataModel model) {
        RpcAcceptPurchase(model);
    }

    /// <summary>
    /// Runs only on the server and sends the decline message to all clients.
    /// </summary>
    [Server]
    public void DeclinePurchase(String message) {
        RpcDeclinePurchase(message);
    }

    [ClientRpc]
    public void RpcAcceptPurchase(PurchaseDataModel model) {
    }

    [ClientRpc]
    public void RpcDeclinePurchase(String message) {
    }

    #endregion
}
