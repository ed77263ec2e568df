/*
 * Singleton asset holding world tuning values: a texture array per biome, fixed texture layer
 * indices, movement costs per field speed, how far a view reaches down a cliff, a walk-speed stat
 * multiplier and a travel wait time. Everything except the texture indices is set in the asset.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Global Data/WorldData")]
public class WorldData : SingletonScriptableObject<WorldData>
{
    [SerializeField]
    private Texture2DArray desertTextureArray;
    [SerializeField]
    private Texture2DArray swampTextureArray;
    [SerializeField]
    private Texture2DArray snowTextureArray;
    [SerializeField]
    private int viewDownCliffDistance = 3;
    [SerializeField]
    private float walkSpeedStatMultiplier = 0.2f;
    [SerializeField]
    private float travelWaitTime = 10;
    [SerializeField]
    private int slowSpeedFieldCost = 150;
    [SerializeField]
    private int normalSpeedFieldCost = 100;
    [SerializeField]
    private int fastSpeedFieldCost = 75;

    /// <summary>
    /// The four texture indices are constants in code (default 0, cliff 1, slow 2, fast 3), so they
    /// cannot be changed per asset.
    /// </summary>
    public int DefaultTextureIndex
    {
        get
        {
            return 0;
        }
    }
    public int CliffTextureIndex
    {
        get
        {
            return 1;
        }
    }
    public int SlowSpeedTextureIndex
    {
        get
        {
            return 2;
        }
    }
    public int FastSpeedTextureIndex
    {
        get
        {
            return 3;
        }
    }
    /// <summary>
    /// With the defaults, a slow field costs 150, a normal one 100 and a fast one 75, so slower
    /// fields carry higher costs.
    /// </summary>
    public int SlowSpeedFieldCost
    {
        get
        {
            return slowSpeedFieldCost;
        }
    }

    public int NormalSpeedFieldCost
    {
        get
        {
            return normalSpeedFieldCost;
        }
    }

    public int FastSpeedFieldCost
    {
        get
        {
            return fastSpeedFieldCost;
        }
    }
    public int ViewDownCliffDistance
    {
        get
        {
            return viewDownCliffDistance;
        }
    }
    public float WalkSpeedStatMultiplier
    {
        get
        {
            return walkSpeedStatMultiplier;
        }
    }
    public float TravelWaitTime
    {
        get
        {
            return travelWaitTime;
        }
    }

    /// <summary>
    /// Desert shares its case with default, so Desert and any Biome value not listed here return
    /// the desert array.
    /// </summary>
    public Texture2DArray GetBiomeTextureArray(Biome biome)
    {
        switch (biome)
        {
            case Biome.Desert:
            default:
                return desertTextureArray;
            case Biome.Swamp:
                return swampTextureArray;
            case Biome.Snow:
                return snowTextureArray;
        }
    }
}
