/*
 * Wraps Unity IAP. On Start it maps ProductEnum values to store ids, builds a configuration from
 * the default product catalog and starts UnityPurchasing, which later calls OnInitialized or
 * OnInitializeFailed. ProcessPurchase turns each completed store transaction into a
 * CreatePurchaseRequest for the backend and leaves it pending. Only when the backend accepts does
 * AcceptPurchase confirm the transaction and reload the player's uranium; a decline is only
 * logged, so the transaction stays pending. The store controller and extension provider are static
 * and shared by all instances.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseController : MonoBehaviour, IStoreListener {
    /// <summary>
    /// These are static, so controllers received by any instance are seen by all of them; only
    /// OnInitialized sets them.
    /// </summary>
    private static IExtensionProvider storeExtensionProvider;
    private static IStoreController storeController;
    /// <summary>
    /// Keeps InitIAP from running twice on this instance; it does not mean the store is ready,
    /// which IsInitialized checks.
    /// </summary>
    private bool initialized;

    private ProductDefenitionCollection productDefenitionCollection;

    private void Start() {
        if (!initialized) {
            InitIAP();
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: PASS");
        storeController = controller;
        storeExtensionProvider = extensions;
    }

    private void InitIAP() {
        if (initialized) {
            return;
        }
        // BuyProductEnum and ProductPrice(ProductEnum) resolve through these entries; an enum
        // value left out maps to null.
        productDefenitionCollection = new ProductDefenitionCollection();
        productDefenitionCollection.Add(ProductEnum.uraniumIDConsumable100, "com.lorranor.bruut.uranium100");
        productDefenitionCollection.Add(ProductEnum.uraniumIDConsumable625, "com.lorranor.bruut.uranium625");
        productDefenitionCollection.Add(ProductEnum.uraniumIDConsumable1500, "com.lorranor.bruut.uranium1500");
        productDefenitionCollection.Add(ProductEnum.uraniumIDConsumable3125, "com.lorranor.bruut.uranium3125");
        productDefenitionCollection.Add(ProductEnum.uraniumIDConsumable8125, "com.lorranor.bruut.uranium8125");
        productDefenitionCollection.Add(ProductEnum.uraniumIDConsumable17500, "com.lorranor.bruut.uranium17500");

        productDefenitionCollection.Add(ProductEnum.insuranceSubscriptionId1, "insuranceSubscriptionId1");
        productDefenitionCollection.Add(ProductEnum.insuranceSubscriptionId3, "insuranceSubscriptionId3");
        productDefenitionCollection.Add(ProductEnum.insuranceSubscriptionId7, "insuranceSubscriptionId7");
        productDefenitionCollection.Add(ProductEnum.insuranceSubscriptionId14, "insuranceSubscriptionId14");
        productDefenitionCollection.Add(ProductEnum.insuranceSubscriptionId30, "insuranceSubscriptionId30");
        productDefenitionCollection.Add(ProductEnum.insuranceSubscriptionId180, "insuranceSubscriptionId180");
        productDefenitionCollection.Add(ProductEnum.insuranceSubscriptionId365, "insuranceSubscriptionId365");

        // The catalog supplies the products for the builder; the enum-to-id entries above are not
        // passed to it.
        StandardPurchasingModule standardPurchasingModule = StandardPurchasingModule.Instance();
        ProductCatalog productCatalog = ProductCatalog.LoadDefaultCatalog();
        ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(standardPurchasingModule);
        IAPConfigurationHelper.PopulateConfigurationBuilder(ref configurationBuilder, productCatalog);
        // Initialization is asynchronous: the flag below becomes true at once, while
        // storeController stays null until OnInitialized runs.
        UnityPurchasing.Initialize(this, configurationBuilder);
        initialized = true;
    }

    public bool IsInitialized() {
        return storeController != null && storeExtensionProvider != null;
    }

    public void BuyProductEnum(ProductEnum product) {
        BuyProductID(productDefenitionCollection.GetID(product));
    }

    /// <summary>
    /// Only products the store controller knows and that are currently purchasable are bought;
    /// anything else is just logged.
    /// </summary>
    public void BuyProductID(string productId) {
        if (IsInitialized()) {
            Product product = storeController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                storeController.InitiatePurchase(product);
            } else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        Product purchasedProduct = args.purchasedProduct;
        ProductDefinition productDefinition = purchasedProduct.definition;
        ProductMetadata productMetadata = purchasedProduct.metadata;

        // Consumables are credited as uranium and subscriptions as insurances, both taken from the
        // catalog payout quantity and truncated to int; other types send zero for both. Example: a
        // consumable with payout 625 gives uranium 625 and insurances 0.
        Payout productPayoutInCorrectFormat;
        int uranium = 0;
        int insurances = 0;
        if (productDefinition.type == ProductType.Consumable) {
            productPayoutInCorrectFormat = productDefinition.payout;
            uranium = (int)productPayoutInCorrectFormat.quantity;
        } else if (productDefinition.type == ProductType.Subscription) {
            productPayoutInCorrectFormat = productDefinition.payout;
            insurances = (int)productPayoutInCorrectFormat.quantity;
        }

        // The store name is read by parsing the receipt JSON into ReceiptResponce.
        CreatePurchaseRequest purchaseRequest = new CreatePurchaseRequest {
            currencyCode = productMetadata.isoCurrencyCode,
            localizedPrice = productMetadata.localizedPrice.ToString(),
            storeId = JsonUtility.FromJson<ReceiptResponce>(args.purchasedProduct.receipt).Store,
            transactionId = purchasedProduct.transactionID,
            productId = productDefinition.id,
            uranium = uranium,
            insurances = insurances
        };

        DependenciesContainer.Instance.PurchaseDataService.CreatePurchase(purchaseRequest,
            AcceptPurchase,
            (message) => {
                DeclinePurchase(productDefinition.id, message);
            });

        // Pending tells Unity IAP the purchase is unfinished; it stays unconfirmed, and can be
        // delivered again, until AcceptPurchase calls ConfirmPendingPurchase.
        return PurchaseProcessingResult.Pending;
    }

    public void AcceptPurchase(PurchaseDataModel model) {
        Debug.Log("Creating Purchase succeeded");

        // The backend returns the product id, which has to match a store id for the pending
        // product to be found and confirmed.
        Product purchasedProduct = storeController.products.WithID(model.productID.ToString());
        storeController.ConfirmPendingPurchase(purchasedProduct);

        // Re-fetches the user from the server instead of adding the payout locally; GetMeSucces
        // copies only uranium.
        DependenciesContainer.Instance.UserDataService.GetMe(GetMeSucces, GetMeFailure);
    }

    /// <summary>
    /// Logs the message only; nothing is confirmed, so the store transaction stays pending.
    /// </summary>
    public void DeclinePurchase(String id, String message) {
        Debug.Log("the perchuse is declined: " + message);
    }

    private void GetMeSucces(UserDataModel userDataModel) {
        DependenciesContainer.Instance.PlayerDataModel.Uranium = userDataModel.PlayerDataModel.uranium;
    }

    private void GetMeFailure(String message) {
        Debug.LogError(message);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Joins the localized price string with the ISO currency code, separated by a space;
    /// OnInitialized must have run first.
    /// </summary>
    public string ProductPrice(string id) {
        return storeController.products.WithID(id).metadata.localizedPriceString + " " + storeController.products.WithID(id).metadata.isoCurrencyCode;
    }

    public string ProductPrice(ProductEnum productEnum) {
        return ProductPrice(productDefenitionCollection.GetID(productEnum));
    }
}
