/// <summary>
/// The store's sections; UI buttons pass the value as an int to ShopStateMachine.ChangeState.
/// </summary>
public enum ShopStateType
{
    Throne,
    Items,
    Resources,
}
