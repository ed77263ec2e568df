using UnityEngine;

/// <summary>
/// The props a map may place. A field's TerrainPropLevel N stands for Props[N - 1]; 0 is none.
/// </summary>
[System.Serializable]
public class FieldPropContainer
{
    [SerializeField]
    private FieldProp[] props = new FieldProp[0];

    public FieldProp[] Props => props;
}
