using UnityEngine;

/// <summary>
/// The sizes of the hex field: radii, height step, water and river offsets, the step that counts
/// as a cliff, and the number of fields of the current map (set when a map is made or loaded).
/// </summary>
[CreateAssetMenu(menuName = "Global Data/FieldMetrics")]
public class FieldMetrics : SingletonScriptableObject<FieldMetrics>
{
    /// <summary>
    /// The inner radius of a regular hex is its outer radius times sqrt(3) / 2.
    /// </summary>
    private const float outerToInner = 0.866025404f;

    [SerializeField]
    private float outerRadius = 10f;
    [SerializeField]
    private float elevationStep = 3f;
    [SerializeField]
    private float streamBedElevationOffset = -1.75f;
    [SerializeField]
    private float waterElevationOffset = -0.5f;
    [SerializeField]
    private int heightDiffForCliffs = 2;
    [SerializeField]
    private int fieldCountX = 21;
    [SerializeField]
    private int fieldCountZ = 15;

    public float OuterRadius => outerRadius;

    public float InnerRadius => outerRadius * outerToInner;

    public float ElevationStep => elevationStep;

    public float StreamBedElevationOffset => streamBedElevationOffset;

    public float WaterElevationOffset => waterElevationOffset;

    public int HeightDiffForCliffs => heightDiffForCliffs;

    public int FieldCountX
    {
        get { return fieldCountX; }
        set { fieldCountX = value; }
    }

    public int FieldCountZ
    {
        get { return fieldCountZ; }
        set { fieldCountZ = value; }
    }

    /// <summary>
    /// Equal heights are flat, a difference below HeightDiffForCliffs is a slope, and anything
    /// higher is a cliff.
    /// </summary>
    public FieldEdgeType GetEdgeType(int elevation1, int elevation2)
    {
        int delta = Mathf.Abs(elevation1 - elevation2);
        if (delta == 0)
        {
            return FieldEdgeType.Flat;
        }
        return delta < heightDiffForCliffs ? FieldEdgeType.Slope : FieldEdgeType.Cliff;
    }
}
