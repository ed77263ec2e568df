/*
 * Picks the active shop screen and runs the buy confirmation. On Awake it gathers every ShopState
 * under the state container, including inactive ones, and enters the start state. GUI selections
 * are stored and passed to the current state, and StartBuy opens an accept popup whose proceed
 * path runs whatever buyAction holds.
 */
using UnityEngine;
using System;

public class ShopStateMachine : StateMachine<ShopStateType, ShopState> {
    [SerializeField]
    private StoreCamAnimations storeAnimator;
    [SerializeField]
    private StoreAudioController audioController;

    [SerializeField]
    private bool inBeta;

    /// <summary>
    /// A public multicast delegate assigned from outside; StartBuy treats null as nothing selected.
    /// </summary>
    public System.Action buyAction;

    private SellGUIObject currentSelectedItem;
    private UnitPartDataModel currentPartDataModel;

    public StoreCamAnimations StoreAnimator { get => storeAnimator; }
    public StoreAudioController AudioController { get => audioController; }

    void Awake() {
        // Passing true includes inactive children, so disabled screens are registered too.
        this.Init(StateContainer.GetComponentsInChildren<ShopState>(true));
        base.SetState(startState);
    }

    public void ChangeAction(SellGUIObject currentObject) {
        currentSelectedItem = currentObject;
        CurrentState.ChangeAction(currentObject);
    }

    /// <summary>
    /// Lets callers that can only pass an int choose a state; the number must be a ShopStateType
    /// value.
    /// </summary>
    public void ChangeState(int newStateNumber) {
        this.SetState((ShopStateType)newStateNumber);
    }

    public void ChangeState(ShopStateType newState) {
        this.SetState(newState);
    }

    public void StartBuy() {
        if (inBeta) {
            PopUpHandler.Instance.ErrorMesg(null, true, "Coming Soon", "Shop will be in the future");
        } else {
            if (buyAction == null) {
                audioController.BuyNoItemSelected();
                PopUpHandler.Instance.ErrorMesg(null, true, "Item Missing", "Nothing selected");
            } else {
                System.Action cancelAction = DependenciesContainerStore.Instance.StoreAudioController.BuyCancel;
                // The combined delegate runs buyAction first and then the proceed sound; the popup
                // receives it along with the cancel sound.
                System.Action proceedAction = buyAction + DependenciesContainerStore.Instance.StoreAudioController.BuyProceed;
                PopUpHandler.Instance.Accept(proceedAction, cancelAction, true, CurrentState.PopUpTextTitle(), CurrentState.PopUpTextSubTitle());
                audioController.Buy();
            }
        }
    }
}
