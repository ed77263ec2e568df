/*
 * The base for shop screens that ShopStateMachine drives. Each state owns its name and cost text
 * and can react to a selected item; ChangeText fills both from the item's amount, its ProductNames
 * display name and its Price.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class ShopState : State<ShopStateType> {
    [SerializeField]
    private ShopStateMachine shopStateMachine;
    [SerializeField]
    protected TextMeshProUGUI nameText;
    [SerializeField]
    protected Text costText;

    protected String shopFunction = "Purchase";
    protected ShopStateMachine ShopStateMachine { get => shopStateMachine; }

    public abstract void ResetText();
    /// <summary>
    /// By default both overloads ignore the selection; subclasses override the ones they handle.
    /// </summary>
    public virtual void ChangeAction(SellGUIObject currentObject) { }
    public virtual void ChangeAction(PosibleUnitPart currentObject) { }

    /// <summary>
    /// For example, amount 3 with the name "Fuel" shows "3 Fuel".
    /// </summary>
    protected void ChangeText(SellGUIObject currentObject) {
        nameText.text = currentObject.PurchaseAmount + " " + DependenciesContainerStore.Instance.ProductNames.AllNames(currentObject.ProductType);
        costText.text = currentObject.Price;
    }

    /// <summary>
    /// StartBuy uses these as the title and subtitle of the confirmation popup.
    /// </summary>
    public virtual String PopUpTextTitle() { return String.Empty; }

    public virtual String PopUpTextSubTitle() { return "Are you sure?"; }
}
