/// <summary>
/// Treats directions as six values in a ring from NE up to NW, wrapping at both ends; for example,
/// Opposite adds or removes 3, so 1 becomes 4.
/// </summary>
public static class FieldDirectionExtensions
{
    public static FieldDirection Opposite (this FieldDirection direction) {
        return (int)direction < 3 ? (direction + 3) : (direction - 3);
    }
		
    public static FieldDirection Previous (this FieldDirection direction) {
        return direction == FieldDirection.NE ? FieldDirection.NW : (direction - 1);
    }

    public static FieldDirection Next (this FieldDirection direction) {
        return direction == FieldDirection.NW ? FieldDirection.NE : (direction + 1);
    }
		
    public static FieldDirection Previous2 (this FieldDirection direction) {
        direction -= 2;
        return direction >= FieldDirection.NE ? direction : (direction + 6);
    }
		
    public static FieldDirection Next2 (this FieldDirection direction) {
        direction += 2;
        return direction <= FieldDirection.NW ? direction : (direction - 6);
    }
}
