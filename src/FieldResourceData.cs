/// <summary>
/// The resource of a field: its type and its index, where index 0 means none. The default value
/// is therefore empty.
/// </summary>
[System.Serializable]
public struct FieldResourceData
{
    [UnityEngine.SerializeField]
    private int index;
    [UnityEngine.SerializeField]
    private ResourceType type;

    public FieldResourceData(int index, ResourceType type)
    {
        this.index = index;
        this.type = type;
    }

    public int Index => index;

    public ResourceType Type => type;

    public bool IsEmpty => index == 0;

    public static FieldResourceData CreateEmpty()
    {
        return new FieldResourceData(0, ResourceType.Scrap);
    }
}
