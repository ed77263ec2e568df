/// <summary>
/// What a unit does when it reaches the end of a path sent in a FieldPathForm.
/// </summary>
public enum FieldPathDestinationAction
{
    NONE
}
