/// <summary>
/// A dock button and its states: tapped when not selected, when selected, and when another is tapped.
/// </summary>
public interface ISquadButton
{
    void Select();
    void DeSelect();
    void ReSelect();
}
