/// <summary>
/// How two neighbouring fields meet: at the same height, over a step lower than
/// FieldMetrics.HeightDiffForCliffs, or over a cliff.
/// </summary>
public enum FieldEdgeType
{
    Flat,
    Slope,
    Cliff
}
