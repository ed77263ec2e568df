/*
 * The resources section of the store's state machine. Entering it tells the audio the section
 * changed, clears the selection and the machine's buy action, resets the texts and moves the store
 * animator to the resources view. ChangeAction stores the tapped product and sets Buy as the buy
 * action, so Buy and the popup texts all read that same currentObject. Buy sends fuel, scrap and
 * insurance subscription products to the trade controller and any other type to the purchase
 * controller by its store product enum.
 */
using UnityEngine;

/// <summary>
/// The resources section: fuel and scrap are traded for uranium, uranium and subscriptions are
/// bought with real money through the app store.
/// </summary>
public class ResourcesShopState : ShopState
{
    private SellGUIObject currentObject;

    public override ShopStateType StateName => ShopStateType.Resources;

    public override bool CanTransition(ShopStateType newState)
    {
        // From resources the store can move only to the items or throne section, so asking for
        // Resources again returns false.
        return newState == ShopStateType.Items || newState == ShopStateType.Throne;
    }

    public override void EnterState(ShopStateType oldState)
    {
        base.EnterState(oldState);
        ShopStateMachine.AudioController.OnStateChanged(StateName, oldState);
        // The selection is cleared on entry, so Buy, PopUpTextTitle and PopUpTextSubTitle may run
        // only after ChangeAction has set a product.
        currentObject = null;
        ShopStateMachine.buyAction = null;
        ResetText();
        ShopStateMachine.StoreAnimator.ToResources();
    }

    /// <summary>
    /// Shows the product's amount, name and price, and makes it what the Buy button buys.
    /// </summary>
    public override void ChangeAction(SellGUIObject currentObject)
    {
        this.currentObject = currentObject;
        ChangeText(currentObject);
        ShopStateMachine.buyAction = Buy;
    }

    private void Buy()
    {
        DependenciesContainerStore store = DependenciesContainerStore.Instance;
        // The product type picks which of BuyResource's three amount arguments carries
        // PurchaseAmount. For example, a Scrap entry with amount 500 calls BuyResource(0, 500, 0).
        switch (currentObject.ProductType)
        {
            case CustomProductType.Fuel:
                store.TradeController.BuyResource(currentObject.PurchaseAmount, 0, 0);
                break;
            case CustomProductType.Scrap:
                store.TradeController.BuyResource(0, currentObject.PurchaseAmount, 0);
                break;
            case CustomProductType.InsuranceSubscription:
                store.TradeController.BuyResource(0, 0, currentObject.PurchaseAmount);
                break;
            default:
                store.PurchaseController.BuyProductEnum(currentObject.StoreProductEnum);
                break;
        }
    }

    public override void ResetText()
    {
        nameText.text = "Select";
        costText.text = "Resource";
    }

    public override string PopUpTextTitle()
    {
        // With PurchaseAmount 625, the title reads "Buying 625 ", then the name ProductNames gives
        // for the product type, then a colon.
        return "Buying " + currentObject.PurchaseAmount + " " + DependenciesContainerStore.Instance.ProductNames.AllNames(currentObject.ProductType) + ":";
    }

    public override string PopUpTextSubTitle()
    {
        return currentObject.Price;
    }
}
