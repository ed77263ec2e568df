/// <summary>
/// How a unit moves over the field.
/// </summary>
public enum MovementSkill
{
}
