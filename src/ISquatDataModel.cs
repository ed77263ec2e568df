/// <summary>
/// The data of a squad the player can place.
/// </summary>
public interface ISquatDataModel
{
}
