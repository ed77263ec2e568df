/*
 * Drives the item page of the shop's state machine. ChangeAction takes the part a player picks,
 * starts or defers the swap animation, points the machine's buy action at the right handler and
 * fills the name and cost texts. The pop-up texts and BuyUnitPart all read the same currentObject
 * field, so they describe whichever part was chosen last.
 */
using System;
using TMPro;
using UnityEngine;

public class ItemShopState : ShopState
{
    [SerializeField] ItemShopAnimations shopAnimations;
    [SerializeField] private UnitPartSelector unitPartSelector;

    [SerializeField] private Animator itemAnimator;
    [SerializeField] private Animator ventilatorAnimator;

    [SerializeField] private Transform unitPartParent;

    /// <summary>
    /// The part most recently chosen. It is null until the first ChangeAction, and the deferred
    /// replay also sets it to null.
    /// </summary>
    private UnitPartDataModel currentObject;
    [SerializeField] private string alreadyBoughtText;

    /// <summary>
    /// Holds at most one deferred request. A later request made during the same run overwrites it.
    /// </summary>
    private Action OnFinish;

    [SerializeField] private string toHighTierText = string.Empty;

    public override ShopStateType StateName
    {
        get
        {
            return ShopStateType.Items;
        }
    }

    private void Awake()
    {
        shopFunction = "TradeItem";
    }

    /// <summary>
    /// If the object is deactivated, its coroutines stop mid-run and the flags would stay set,
    /// blocking every later swap. Clearing them here lets the next ChangeAction start a fresh run.
    /// </summary>
    private void OnDisable()
    {
        shopAnimations.CurrentObjectCreated = false;
        shopAnimations.Animating = false;
    }

    public void ChangeAction(UnitPartDataModel newObject, bool showAtStart = true, Action OnChange = null)
    {
        // A repeat of the part already chosen changes nothing, not even the texts or the buy
        // action.
        if (currentObject != null && currentObject.Equals(newObject))
        {
            return;
        }

        currentObject = newObject;

        // The select sound plays only when the new part has the same PartType as the one the
        // animations hold.
        if (shopAnimations.CurrentObject != null && shopAnimations.CurrentObject.PartType == newObject.PartType)
        {
            ShopStateMachine.AudioController.SelectItem();
        }

        // Before the swap, or when no run is going, the animations can simply take the new part.
        // The swap step will then show it.
        if (!shopAnimations.CurrentObjectCreated)
        {
            shopAnimations.CurrentObject = newObject;
            OnChange?.Invoke();
        }

        // While an animation runs, the model of a request made after the swap is deferred: only
        // the latest is kept in OnFinish and replayed when the run finishes, as a new part so that
        // it is not taken for the one shown. A request made before the swap has just become the
        // part the run shows. Either way its text and buy action are updated below at once, so the
        // buy button buys the part it names.
        if(shopAnimations.Animating)
        {
            if(shopAnimations.CurrentObjectCreated)
            {
                OnFinish = () => { currentObject = null; ChangeAction(newObject, showAtStart, OnChange); };
            }
        }
        else
        {
            // With no run going, a new one starts. Its finish callback replays any deferred
            // request and then clears OnFinish, so the same request never runs twice.
            StartCoroutine(shopAnimations.HandleReplaceItemAnimation(showAtStart, () =>
            {
                OnFinish?.Invoke();
                OnFinish = null;
            }));
        }

        // Only Unlocked parts can be bought. Every other state gets a no-op, so pressing buy does
        // nothing.
        if (currentObject.Availablility == UnitPartAvailabilityState.Unlocked)
            DependenciesContainerStore.Instance.ShopStateMachine.buyAction = BuyUnitPart;
        else
            DependenciesContainerStore.Instance.ShopStateMachine.buyAction = () => { return; };

        if (showAtStart)
        {
            ChangeText(newObject);
        }
    }

    /// <summary>
    /// Reads currentObject when called, so it buys whatever part was chosen last.
    /// </summary>
    public void BuyUnitPart()
    {
        DependenciesContainerStore.Instance.TradeController.BuyUnitPart(currentObject);
    }

    /// <summary>
    /// The parameter hides the field of the same name. For example, TierBasic shows toHighTierText,
    /// Blueprint shows alreadyBoughtText, and Unlocked or Locked leave the cost empty.
    /// </summary>
    protected void ChangeText(UnitPartDataModel currentObject)
    {
        string cost = string.Empty;

        switch (currentObject.Availablility)
        {
            case UnitPartAvailabilityState.Blueprint:
                cost = alreadyBoughtText;
                break;
            case UnitPartAvailabilityState.Unlocked:
                cost = string.Empty;
                break;
            case UnitPartAvailabilityState.Locked:
                cost = string.Empty;
                break;
            case UnitPartAvailabilityState.TierBasic:
                cost = toHighTierText;
                break;
            default:
                break;
        }

        nameText.text = currentObject.Name.ToString();
        costText.text = cost;
    }

    public override bool CanTransition(ShopStateType newState)
    {
        // From the item page, only Resources and Throne can be entered.
        return newState == ShopStateType.Resources || newState == ShopStateType.Throne;
    }

    public override void EnterState(ShopStateType oldState)
    {
        base.EnterState(oldState);
        ShopStateMachine.AudioController.OnStateChanged(StateName, oldState);
        ShopStateMachine.AudioController.StopMotor();

        // The texts are reset before the camera moves, so the page opens on the placeholder until
        // a part is chosen.
        ResetText();
        ShopStateMachine.StoreAnimator.ToItemParts();
    }

    public override void LeaveState(ShopStateType newState)
    {
        base.LeaveState(newState);
        unitPartSelector.ClearFinishAction(false);
    }

    public override void ResetText()
    {
        nameText.text = "Select";
        costText.text = "Item";
    }

    public override string PopUpTextTitle()
    {
        // Needs a part to have been chosen, since it reads currentObject. Parts that are neither
        // Unlocked nor Blueprint get the refusal title.
        if (currentObject.Availablility == UnitPartAvailabilityState.Unlocked)
        {
            return "Buying " + currentObject.Name + ":";
        }
        else if (currentObject.Availablility == UnitPartAvailabilityState.Blueprint)
        {
            return "You already own this Part";
        }

        return "You may not buy this Part";
    }

    public override string PopUpTextSubTitle()
    {
        if (currentObject.Availablility == UnitPartAvailabilityState.Unlocked)
        {
            // For example, costs of 5, 10 and 2 give "Uranium: 5     Scrap: 10     Fuel: 2", with
            // five spaces between the entries.
            return "Uranium: " + currentObject.UraniumCost + "     " + "Scrap: " + currentObject.ScrapCost + "     " + "Fuel: " + currentObject.FuelCost;
        }

        return string.Empty;
    }
}
