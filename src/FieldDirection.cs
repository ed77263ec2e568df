/// <summary>
/// The six edges of a pointy-top hex, clockwise from north-east. The values 0-5 index a field's
/// neighbours and roads, and the river bytes of a map file store them as 128 plus the value.
/// </summary>
public enum FieldDirection
{
    NE,
    E,
    SE,
    SW,
    W,
    NW
}
