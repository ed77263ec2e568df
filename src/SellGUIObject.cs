/*
 * An inspector-configured shop entry: unit count, the world object it stands for, the store
 * product and the in-game product type. Price decides whether the entry sells for real money or
 * for uranium.
 */
using System;
using UnityEngine;

[Serializable]
public class SellGUIObject {
    [SerializeField]
    private int purchaseAmount;
    [SerializeField]
    private GameObject floatingCounterpart;
    [SerializeField]
    private ProductEnum storeProductEnum;
    [SerializeField]
    private CustomProductType productType;

    public int PurchaseAmount { get => purchaseAmount; }

    /// <summary>
    /// Uranium and DaySubscription take their price from the platform store. Every other type costs
    /// its per-unit uranium rate times PurchaseAmount, truncated; for example, a Fuel rate of 2.5
    /// with PurchaseAmount 3 gives 7.5, shown as "7 ☢".
    /// </summary>
    public String Price {
        get {
            if (productType == CustomProductType.Uranium || productType == CustomProductType.DaySubscription) {
                return DependenciesContainerStore.Instance.PurchaseController.ProductPrice(storeProductEnum);
            } else {
                return ((int)(DependenciesContainerStore.Instance.TradeController.AllUraniumCosts[(int)productType] * PurchaseAmount)).ToString() + " ☢";
            }
        }
    }

    public CustomProductType ProductType { get => productType; }

    public GameObject FloatingCounterpart { get => floatingCounterpart; set => floatingCounterpart = value; }

    public ProductEnum StoreProductEnum { get => storeProductEnum; }
}
