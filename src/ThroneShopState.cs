/// <summary>
/// The store's main view: the camera stands back and nothing is offered.
/// </summary>
public class ThroneShopState : ShopState
{
    public override ShopStateType StateName => ShopStateType.Throne;

    public override bool CanTransition(ShopStateType newState)
    {
        return newState != ShopStateType.Throne;
    }

    public override void EnterState(ShopStateType oldState)
    {
        base.EnterState(oldState);
        ShopStateMachine.AudioController.OnStateChanged(StateName, oldState);
        ShopStateMachine.buyAction = null;
        ResetText();
        ShopStateMachine.StoreAnimator.BackToMain();
    }

    public override void ResetText()
    {
        nameText.text = string.Empty;
        costText.text = string.Empty;
    }
}
