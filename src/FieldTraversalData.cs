/// <summary>
/// What the path search keeps per field, indexed by Field.Index. SearchPhase tells whether the
/// other values belong to the current search: the field is open while it equals the search's
/// phase and closed once it has passed it.
/// </summary>
public struct FieldTraversalData
{
    public int Distance;
    public int SearchPriority;
    public int PathFrom;
    public int SearchPhase;
}
