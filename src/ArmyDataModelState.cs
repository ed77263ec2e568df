/// <summary>
/// The state of an army's data.
/// </summary>
public enum ArmyDataModelState
{
}
