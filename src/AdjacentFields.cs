using System.Collections.Generic;

/// <summary>
/// The fields within a range of a centre field (the centre first), and which of them are hidden from a viewer on
/// the centre.
/// </summary>
public class AdjacentFields
{
    public List<Field> Fields { get; } = new List<Field>();

    /// <summary>
    /// The fields not hidden, the centre first.
    /// </summary>
    public List<Field> VisibleFields { get; } = new List<Field>();

    /// <summary>
    /// By field index: true for a field of the range hidden from the centre.
    /// </summary>
    public bool[] IsVisionBlockedPerFieldIndex { get; }

    public AdjacentFields(int fieldCount)
    {
        IsVisionBlockedPerFieldIndex = new bool[fieldCount];
    }
}
