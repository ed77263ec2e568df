/// <summary>
/// Kinds of field content; their order fixes the byte Field.Save writes.
/// </summary>
public enum FieldContent
{
    Empty,
    SpawnPoint,
    SpawnPointOccupied,
    Occupied,
    Unreachable
}
