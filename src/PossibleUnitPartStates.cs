/// <summary>
/// Where a part stands in the part carousel relative to the selected one.
/// </summary>
public enum PossibleUnitPartStates
{
    PossibleLeft,
    SelectedUnitPart,
    PossibleRight,
    ToHighTier,
}
