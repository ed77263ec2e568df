/*
 * Passes an inspector-set SellGUIObject to the shop state machine; ClickedObjectOnGUI hooks this
 * to its Button's click during Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClickedObjectOnGUI : InvokeShop {

    void Awake() {
        this.gameObject.GetComponent<Button>().onClick.AddListener(InvokeFunction);
    }
}

public class InvokeShop : MonoBehaviour {

    [SerializeField]
    protected SellGUIObject currentObject;

    public void InvokeFunction() {
        DependenciesContainerStore.Instance.ShopStateMachine.ChangeAction(currentObject);
    }
}
