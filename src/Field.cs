/*
 * Models one cell of a hex map as a Unity component. It holds the cell's elevation, water level,
 * terrain, rivers, roads, resource pool, occupying squat, visibility count and loot pile. Setters
 * that change shape or features redraw the owning chunk, and the full Refresh also redraws
 * neighboring chunks; elevation and water changes also recheck rivers and roads against the new
 * heights. Neighbor links are symmetric, so river and road edits write both this field and the
 * neighbor across the shared edge. Several mutators forward changes to the FieldNetworkController
 * when sync is set, and Save and Load stream the persistent state in a fixed byte order.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Field : MonoBehaviour
{
    [SerializeField]
    private FieldCoordinates coordinates;
    [SerializeField]
    private RectTransform uiRect;
    [SerializeField]
    private bool[] roads;
    [SerializeField]
    private FieldLootSpawnOffset spawnPoints;

    //=================================

    [SerializeField]
    private int waterLevel;
    private int x;
    private int z;
    /// <summary>
    /// Key used for every network sync call, and the value GetDirection and IsNeighbor compare
    /// instead of references.
    /// </summary>
    private int index;
    private FieldContent fieldContent;
    private FieldNetworkController fieldNetworkController;

    public event Action<Squat> OnSquatChanged;

    private Squat squat;

    /// <summary>
    /// -1 means no prop, the value Awake sets; HasTerrainProp needs a value above 0.
    /// </summary>
    private int terrainPropLevel;

    private float propRotation;

    public FieldProp Prop { get; set; }
    
    private FieldGroupChunk chunk;

    //============ River ============

    private bool hasIncomingRiver;
    private bool hasOutgoingRiver;
    private FieldDirection incomingRiver;
    private FieldDirection outgoingRiver;

    //=============================================

    public FieldShaderData ShaderData { get; set; }
    public bool IsExplored { get; private set; }

    private bool walled;

    public int Visibility
    {
        get { return visibility; }
    }

    public int Scrap { get; set; }
    public int Fuel { get; set; }
    public int Uranium { get; set; }
    /// <summary>
    /// Read by RemoveSmallPiles as the base number of pickup steps, and reset to 0 with the pile.
    /// </summary>
    public int deathsOnField { get; set; }

    [SerializeField] 
    public bool FieldWithLoot { get; set; }
    [SerializeField]
    public bool LootSpawned { get; set; }
    
    public Transform bigLootPile { get; set; }
    public Vector3 bigLootPileSize { get; set; }
    
    
    
    //Visibility fade
    private float visibilityFade;
    
    //Events
    public event Action<float> VisibilityChanged;
    public float VisibilityFade
    {
        get => visibilityFade;
        set
        {
            // Equal values return early, so VisibilityChanged fires only on a real change.
            if (value == visibilityFade) return;
            visibilityFade = value;
            VisibilityChanged?.Invoke(visibilityFade);
        }
    }

    private int terrainWeight;
    private int terrainTypeIndex;
    private ResourcePool resourcePool;
    private FieldResourceData resourceData;

    private bool occupiedForWalking;
    /// <summary>
    /// Count of current viewers, kept by IncreaseVisibility and DecreaseVisibility; above 0 means
    /// visible.
    /// </summary>
    private int visibility;
    /// <summary>
    /// Pickup steps left on the loot pile; RemoveSmallPiles sets it and LootPickUpStage divides by
    /// it.
    /// </summary>
    private int currentLootStage;
    
    [SerializeField]
    private Field[] neighbors = new Field[6];

    [SerializeField]
    private int elevation = Int32.MinValue;

    public FieldNetworkController FieldNetworkController
    {
        get { return fieldNetworkController; }
        set { fieldNetworkController = value; }
    }
    
    /// <summary>
    /// Starts with no prop and the normal-speed movement cost; Load later recomputes the cost from
    /// roads and terrain.
    /// </summary>
    private void Awake()
    {
        terrainPropLevel = -1;
        terrainWeight = DependenciesContainerMainGame.Instance.WorldData.NormalSpeedFieldCost;
    }

    public bool YourLoot { get; set; }

    /// <summary>
    /// Upper bound on pickup steps, applied in RemoveSmallPiles.
    /// </summary>
    public int maxAmountOfNeededClicks;

    public Squat Squat => squat;

    public int TerrainWeight
    {
        get => terrainWeight;
        set => terrainWeight = value;
    }

    public FieldLootSpawnOffset SpawnPoints
    {
        get { return spawnPoints; }
    }

    /// <summary>
    /// OnSquatChanged is raised before the new squat is stored, so handlers still read the previous
    /// one through Squat. With sync, the change goes to the network controller under this field's
    /// index.
    /// </summary>
    public void SetSquat(Squat squat, bool sync = true)
    {
        OnSquatChanged?.Invoke(squat);
        this.squat = squat;
        if (sync)
        {
            fieldNetworkController.SyncSquat(squat, index);
        }
    }

    public void RemoveSquat()
    {
        SetSquat(null, true);
    }

    public bool HasSquat => squat != null;

    public FieldContent FieldContent
    {
        get { return fieldContent; }
        set
        {
            fieldContent = value;
        }
    }

    /// <summary>
    /// Setting true does nothing. Setting false turns a spawn point into an empty field and leaves
    /// other content as it is.
    /// </summary>
    public bool IsSpawnField
    {
        get => fieldContent == FieldContent.SpawnPoint;
        set
        {
            if (fieldContent == FieldContent.SpawnPoint && value == false)
            {
                FieldContent = FieldContent.Empty;
            }
        }
    }

    public bool IsOccupied => fieldContent.IsOccupied();
    
    public bool IsEmpty => fieldContent == FieldContent.Empty;

    public int X
    {
        get { return x; }
        set { x = value; }
    }
    
    public int Z
    {
        get { return z; }
        set { z = value; }
    }
    
    public int Index
    {
        get { return index; }
        set { index = value; }
    }
    
    public bool IsExitField => fieldContent == FieldContent.SpawnPoint;

    /// <summary>
    /// A move target must be explored, above water, free of spawned loot, resources and occupying
    /// content, and not unreachable. With ignoreArmies, a squat standing on it does not block it.
    /// </summary>
    public bool IsValidDestination(bool ignoreArmies)
    {
        var hasArmy = !ignoreArmies && HasSquat;
        return IsExplored && !IsUnderwater && !LootSpawned && !HasResource && !hasArmy && !IsOccupied && IsInteractable();
    }
    
    /// <summary>
    /// Unlike IsValidDestination, this ignores exploration and loot but always rejects a squat.
    /// </summary>
    public bool IsValidHarvesterDestination => !IsUnderwater && !HasResource && !HasSquat && !IsOccupied && IsInteractable();

    /// <summary>
    /// A field held by the given army itself stays reachable. Another squat, Occupied content or
    /// Unreachable content blocks it.
    /// </summary>
    public bool IsReachable(Squat army)
    {
        var hasOtherArmy = HasSquat && squat != army;
        return !fieldContent.Equals(FieldContent.Unreachable) && !fieldContent.Equals(FieldContent.Occupied) && !hasOtherArmy;
    }

    public bool IsInteractable()
    {
        return !fieldContent.Equals(FieldContent.Unreachable);
    }
    
    public bool IsSpawnable => fieldContent.Equals(FieldContent.Empty);

    /// <summary>
    /// The setter ignores unchanged values and otherwise always syncs. Call SetOccupiedForWalking
    /// with sync false to change it locally.
    /// </summary>
    public bool IsOccupiedForWalking
    {
        get => occupiedForWalking;
        set
        {
            if (value == occupiedForWalking) return;
            SetOccupiedForWalking(value);
        }
    }

    public void SetOccupiedForWalking(bool occupiedForWalking, bool sync = true)
    {
        this.occupiedForWalking = occupiedForWalking;
        if (sync)
        {
            fieldNetworkController.SyncOccupiedByWalking(index, occupiedForWalking);
        }
    }

    public ResourcePool ResourcePool => resourcePool;
    
    /// <summary>
    /// Takes the higher of ground and water level; for example, elevation 2 under water level 4
    /// gives 4.
    /// </summary>
    public int ViewElevation => elevation >= waterLevel ? elevation : waterLevel;
    
    public bool IsVisible => visibility > 0;

    public Field NextWithSamePriority { get; set; }

    public int TerrainTypeIndex
    {
        get { return terrainTypeIndex; }
        set
        {
            if (terrainTypeIndex != value)
            {
                terrainTypeIndex = value;
                ShaderData.RefreshTerrain(this);
            }
        }
    }

    /// <summary>
    /// A changed value redraws only this field's chunk, not neighboring chunks.
    /// </summary>
    public int TerrainPropLevel
    {
        get { return terrainPropLevel; }
        set
        {
            if (terrainPropLevel != value)
            {
                terrainPropLevel = value;
                RefreshSelfOnly();
            }
        }
    }
    
    public float PropRotation
    {
        get { return propRotation; }
        set
        {
            if (propRotation != value)
            {
                propRotation = value;
                RefreshSelfOnly();
            }
        }
    }
    
    public bool HasTerrainProp => terrainPropLevel > 0;
    
    public bool HasRoads
    {
        get
        {
            for (int i = 0; i < roads.Length; i++)
            {
                if (roads[i])
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Walls use the full Refresh, so neighboring fields in other chunks are redrawn as well.
    /// </summary>
    public bool Walled
    {
        get { return walled; }
        set
        {
            if (walled != value)
            {
                walled = value;
                Refresh();
            }
        }
    }
    
    public int ResourceIndex => resourceData.Index;

    public ResourceType ResourceType => resourceData.Type;

    /// <summary>
    /// Without checkExisting, the resource is always replaced. With it, the resource is replaced
    /// only when the index differs and the field has no river; for example, index 3 over an
    /// existing 3 is skipped. sync defaults to false, so the calls from Load and ReApply stay
    /// local.
    /// </summary>
    public void SetResource(ResourceType resourceType, int resourceIndex, bool checkExisting = false, bool sync = false)
    {
        if (checkExisting == false || resourceData.Index != resourceIndex && !HasRiver)
        {
            resourceData = new FieldResourceData(resourceIndex, resourceType);

            // A pool already here gives way, to none or to the new one.
            if (resourcePool!= null)
            {
                RemoveResourcePool();
            }
            // A non-empty resource gets a fresh pool from the chunk. The pool's events remove it
            // when it is emptied and forward amount changes to the network controller.
            if (!resourceData.IsEmpty)
            {
                resourcePool = chunk.CreateResourcePool(this, resourceData);
                resourcePool.Init(this);
                resourcePool.OnResourcesEmpty += RemoveResourcePool;
                resourcePool.OnResourcesChanged += ChangeResources;
            }
            if (sync)
            {
                fieldNetworkController.SetResourceData(index, resourceData);
            }
        }
    }

    /// <summary>
    /// Rebuilds the pool from the stored data, replacing any current pool, without syncing.
    /// </summary>
    public void ReApply()
    {
        SetResource(resourceData.Type, resourceData.Index);
    }

    /// <summary>
    /// Forgets the pool reference only; the pool's object and resourceData are left as they are.
    /// </summary>
    public void Clear()
    {
        resourcePool = null;
    }

    private void ChangeResources(int newAmount)
    {
        fieldNetworkController.UpdateResources(index, newAmount);
    }
    
    /// <summary>
    /// Also serves as the OnResourcesEmpty handler: it destroys the pool object and forgets the
    /// reference.
    /// </summary>
    private void RemoveResourcePool()
    {
        Destroy(resourcePool.gameObject);
        resourcePool = null;
    }

    /// <summary>
    /// HasResource reads the stored data while CanMine checks for a pool object; after Clear the
    /// two can differ.
    /// </summary>
    public bool HasResource => !resourceData.IsEmpty;

    public bool CanMine => resourcePool != null;

    public RectTransform UiRect
    {
        get { return uiRect; }
        set { uiRect = value; }
    }

    public int Elevation
    {
        get { return elevation; }
        set
        {
            if (elevation == value)
            {
                return;
            }
            
            // Moves the transform first. Then it drops rivers that no longer flow validly and
            // roads across steps greater than 1, and finally redraws this chunk and neighboring
            // chunks. For example, raising a field from 2 to 3 removes its road to a neighbor at
            // 1.
            elevation = value;
            RefreshPosition();
            ValidateRivers();

            //Remove invalid roads
            for (int i = 0; i < roads.Length; i++)
            {
                if (roads[i] && GetElevationDifference((FieldDirection) i) > 1)
                {
                    SetRoad(i, false);
                }
            }
            Refresh();
        }
    }

    public int WaterLevel 
    {
        get { return waterLevel;}
        set
        {
            if (waterLevel == value)
            {
                return;
            }
            // IsValidRiverDestination also accepts flow into a neighbor whose elevation equals
            // this water level, so rivers are rechecked here.
            waterLevel = value;
            ValidateRivers();
            Refresh();
        }
    }

    /// <summary>
    /// The test is strictly greater, so a water level equal to the elevation leaves the field dry.
    /// </summary>
    public bool IsUnderwater => waterLevel > elevation;

    public FieldCoordinates Coordinates
    {
        get { return coordinates; }
        set { coordinates = value; }
    }

    public Vector3 Position => transform.localPosition;

    public FieldGroupChunk Chunk
    {
        get { return chunk; }
        set { chunk = value; }
    }

    #region River Config

    public bool HasIncomingRiver => hasIncomingRiver;
    public bool HasOutGoingRiver => hasOutgoingRiver;
    public FieldDirection IncomingRiver => incomingRiver;
    public FieldDirection OutgoingRiver => outgoingRiver;
    public bool HasRiver => hasIncomingRiver || hasOutgoingRiver;
    /// <summary>
    /// True when exactly one of the incoming and outgoing rivers exists, meaning a river starts or
    /// ends here.
    /// </summary>
    public bool HasRiverBeginOrEnd => hasIncomingRiver != hasOutgoingRiver;

    /// <summary>
    /// Meaningful only when HasRiverBeginOrEnd is true; it prefers the incoming direction.
    /// </summary>
    public FieldDirection RiverBeginOrEndDirection
    {
        get
        {
            return hasIncomingRiver ? incomingRiver : outgoingRiver;
        }
    }

    public bool HasRiverThroughEdge(FieldDirection direction)
    {
        return hasIncomingRiver && incomingRiver == direction || hasOutgoingRiver && outgoingRiver == direction;
    }

    /// <summary>
    /// Each height is a level plus a metric offset, times the elevation step; for example, level 3,
    /// offset -1 and step 2 give (3 - 1) * 2 = 4.
    /// </summary>
    public float StreamBedY =>
        (elevation + SingletonScriptableObject<FieldMetrics>.Instance
        .StreamBedElevationOffset) * SingletonScriptableObject<FieldMetrics>.Instance.ElevationStep;

    public float RiverSurfaceY =>
        (elevation + SingletonScriptableObject<FieldMetrics>.Instance
        .WaterElevationOffset) * SingletonScriptableObject<FieldMetrics>.Instance.ElevationStep;

    public float WaterSurfaceY =>
        (waterLevel + SingletonScriptableObject<FieldMetrics>.Instance
        .WaterElevationOffset) * SingletonScriptableObject<FieldMetrics>.Instance.ElevationStep;

    #endregion
    
    /// <summary>
    /// Reads fieldContent, so run it after Load. Only spawn-point fields register their transform
    /// as a network start position.
    /// </summary>
    public void InitLoaded()
    {
        if (fieldContent == FieldContent.SpawnPoint)
        {
            NetworkManager.RegisterStartPosition(transform);
        }
    }

    /// <summary>
    /// The first viewer, which brings the count to 1, marks the field explored, and nothing here
    /// clears that flag. Every increase refreshes the shader.
    /// </summary>
    public void IncreaseVisibility()
    {
        visibility += 1;
        if (visibility == 1)
        {
            IsExplored = true;
        }
        ShaderData.RefreshVisibility(this);
    }
    
    public void RefreshVisibility()
    {
        ShaderData.AddTransitioningField(this);
    }
    
    /// <summary>
    /// Only the drop to 0 refreshes the shader.
    /// </summary>
    public void DecreaseVisibility()
    {
        visibility -= 1;
        if (visibility == 0)
        {
            ShaderData.RefreshVisibility(this);
        }
    }

    public Field GetNeighbor(FieldDirection direction) => neighbors[(int) direction];

    /// <summary>
    /// Links both ways: for example, direction 0 on this field becomes direction 3 on the other
    /// field. field must not be null.
    /// </summary>
    public void SetNeighbor(FieldDirection direction, Field field)
    {
        neighbors[(int) direction] = field;
        field.neighbors[(int) direction.Opposite()] = this;
    }

    /// <summary>
    /// Matches on Index and returns null when toField is not adjacent.
    /// </summary>
    public FieldDirection? GetDirection(Field toField)
    {
        foreach (FieldDirection direction in Enum.GetValues(typeof(FieldDirection)))
        {
            if (GetNeighbor(direction) != null && GetNeighbor(direction).Index == toField.Index)
            {
                return direction;
            }
        }

        return null;
    }

    /// <summary>
    /// The neighbor in that direction must exist.
    /// </summary>
    public FieldEdgeType GetEdgeType(FieldDirection direction)
    {
        return SingletonScriptableObject<FieldMetrics>.Instance
            .GetEdgeType(elevation, neighbors[(int) direction].elevation);
    }

    public bool IsNeighbor(Field otherField)
    {
        foreach (FieldDirection direction in Enum.GetValues(typeof(FieldDirection)))
        {
            if (this.GetNeighbor(direction) != null && this.GetNeighbor(direction).Index == otherField.Index)
            {
                return true;
            }
        }

        return false;
    }
    
    public FieldEdgeType GetEdgeType(Field otherField)
    {
        return SingletonScriptableObject<FieldMetrics>.Instance
            .GetEdgeType(elevation, otherField.Elevation);
    }

    /// <summary>
    /// Clears the matching incoming flag on the neighbor so both ends of the edge agree. The
    /// direction values are kept; only the flags count.
    /// </summary>
    public void RemoveOutgoingRiver()
    {
        if (!hasOutgoingRiver)
        {
            return;
        }
        
        hasOutgoingRiver = false;
        RefreshSelfOnly();

        var neighbor = GetNeighbor(outgoingRiver);
        neighbor.hasIncomingRiver = false;
        neighbor.RefreshSelfOnly();
    }

    public void RemoveIncomingRiver()
    {
        if (!hasIncomingRiver)
        {
            return;
        }
        
        hasIncomingRiver = false;
        RefreshSelfOnly();

        Field neighbor = GetNeighbor(incomingRiver);
        neighbor.hasOutgoingRiver = false;
        neighbor.RefreshSelfOnly();
    }

    public void RemoveRiver()
    {
        RemoveOutgoingRiver();
        RemoveIncomingRiver();
    }

    public void SetOutgoingRiver(FieldDirection direction)
    {
        if (hasOutgoingRiver && outgoingRiver == direction)
        {
            return;
        }

        // Refuses a missing neighbor, or one higher than this field unless its elevation equals
        // this field's water level.
        var neighbor = GetNeighbor(direction);
        if (!IsValidRiverDestination(neighbor))
        {
            return;
        }
        
        // A field keeps one outgoing river, and a river cannot leave through the edge it enters
        // by, so both are cleared first.
        RemoveOutgoingRiver();
        if (hasIncomingRiver && incomingRiver == direction)
        {
            RemoveIncomingRiver();
        }
        
        hasOutgoingRiver = true;
        outgoingRiver = direction;
        
        // A river excludes resources on both fields, and the edge also loses its road.
        ClearResourceData();

        // Removing the neighbor's old incoming river also clears the outgoing flag on the field it
        // came from.
        neighbor.RemoveIncomingRiver();
        neighbor.hasIncomingRiver = true;
        neighbor.incomingRiver = direction.Opposite();
        neighbor.ClearResourceData();

        SetRoad((int) direction, false);
    }

    public void ClearResourceData()
    {
        resourceData = FieldResourceData.CreateEmpty();
        if (resourcePool != null)
        {
            RemoveResourcePool();
        }
    }

    #region Road Config

    public bool HasRoadThroughEdge(FieldDirection direction)
    {
        return roads[(int) direction];
    }

    /// <summary>
    /// A road needs an edge with no river and no road yet, no resource on either side, and a height
    /// difference below the cliff threshold; otherwise nothing happens. The neighbor must exist.
    /// </summary>
    public void AddRoad(FieldDirection direction)
    {
        if (!roads[(int) direction] && !HasRiverThroughEdge(direction) && !HasResource && !GetNeighbor(direction).HasResource &&
            GetElevationDifference(direction) < SingletonScriptableObject<FieldMetrics>.Instance.HeightDiffForCliffs)
        {
            SetRoad((int) direction, true);
        }
    }

    /// <summary>
    /// Goes through SetRoad, so each neighbor's matching flag is cleared too.
    /// </summary>
    public void RemoveRoads()
    {
        for (int i = 0; i < neighbors.Length; i++)
        {
            if (roads[i])
            {
                SetRoad(i, false);
            }
        }
    }

    /// <summary>
    /// Writes the flag on both sides of the edge and redraws both chunks; the neighbor must exist.
    /// </summary>
    private void SetRoad(int index, bool state)
    {
        roads[index] = state;
        neighbors[index].roads[(int) ((FieldDirection) index).Opposite()] = state;
        neighbors[index].RefreshSelfOnly();
        RefreshSelfOnly();
    }

    #endregion
    
    /// <summary>
    /// Returns the absolute difference; for example, 2 against 5 gives 3.
    /// </summary>
    public int GetElevationDifference(FieldDirection direction)
    {
        int difference = elevation - GetNeighbor(direction).elevation;
        return difference >= 0 ? difference : -difference;
    }

    /// <summary>
    /// Needs a chunk assigned. It redraws only that chunk and asks a squat standing here to recheck
    /// its location.
    /// </summary>
    public void RefreshSelfOnly()
    {
        chunk.Refresh();
        if (HasSquat)
        {
            squat.GetComponent<FieldUnit>().ValidateLocation();
        }
    }
    
    /// <summary>
    /// Does nothing while no chunk is assigned. Each neighbor that sits in another chunk gets that
    /// chunk redrawn as well.
    /// </summary>
    private void Refresh()
    {
        if (chunk)
        {
            chunk.Refresh();
            for (int i = 0; i < neighbors.Length; i++)
            {
                Field neighbor = neighbors[i];
                if (neighbor != null && neighbor.chunk != chunk)
                {
                    neighbor.chunk.Refresh();
                }
            }

            if (HasSquat)
            {
                squat.GetComponent<FieldUnit>().ValidateLocation();
            }
        }
    }
    
    /// <summary>
    /// Level or downhill flow is allowed, and so is flow into a neighbor whose elevation equals
    /// this field's water level. For example, elevation 2 into 3 fails unless waterLevel is 3.
    /// </summary>
    private bool IsValidRiverDestination(Field neighbor)
    {
        return neighbor && (elevation >= neighbor.elevation || waterLevel == neighbor.elevation);
    }

    private void ValidateRivers()
    {
        if (hasOutgoingRiver && !IsValidRiverDestination(GetNeighbor(outgoingRiver)))
        {
            RemoveOutgoingRiver();
        }

        // The incoming side is judged from the upstream neighbor, because the rule depends on the
        // source field's heights.
        if (hasIncomingRiver && !GetNeighbor(incomingRiver).IsValidRiverDestination(this))
        {
            RemoveIncomingRiver();
        }
    }
    
    /// <summary>
    /// Each value is written as one byte, so it must stay within 0–255 (the prop level, read back
    /// signed, within -1–127). Field order must match Load exactly.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        writer.Write((byte)terrainTypeIndex);
        writer.Write((byte) elevation);
        writer.Write((byte) waterLevel);
        writer.Write((byte) terrainPropLevel);
        
        writer.Write((byte) resourceData.Index);
        writer.Write((byte) resourceData.Type);
        writer.Write(walled);
        writer.Write((byte) fieldContent);
		
        // Direction plus 128 marks a river, so 0 means none; for example, direction 2 is written
        // as 130.
        if (hasIncomingRiver) {
            writer.Write((byte)(incomingRiver + 128));
        }
        else {
            writer.Write((byte)0);
        }
		
        if (hasOutgoingRiver) {
            writer.Write((byte)(outgoingRiver + 128));
        }
        else {
            writer.Write((byte)0);
        }
		
        // Road i sets bit i; for example, roads 0 and 3 give 1 + 8 = 9.
        int roadFlags = 0;
        for (int i = 0; i < roads.Length; i++) {
            if (roads[i]) {
                roadFlags |= 1 << i;
            }
        }
        writer.Write((byte)roadFlags);
    }

    public void Load(BinaryReader reader, int version)
    {
        // Values are assigned directly rather than through the property setters, so loading runs
        // no chunk refresh and no river or road validation.
        terrainTypeIndex = reader.ReadByte();
        //Refresh shader terrain
        ShaderData.RefreshTerrain(this);

        elevation = reader.ReadByte();
        RefreshPosition();
        
        waterLevel = reader.ReadByte();
        // Read signed, so the -1 of a field without a prop, written as 255, comes back as -1.
        terrainPropLevel = reader.ReadSByte();

        int resIndex = reader.ReadByte();
        var resourceType = (ResourceType) reader.ReadByte();
        SetResource(resourceType, resIndex);
        
        walled = reader.ReadBoolean();
        fieldContent = (FieldContent)reader.ReadByte();

        int riverData = reader.ReadByte();
        // Values of 128 and above carry a direction, which is the value minus 128; lower values
        // mean no river.
        if (riverData >= 128) {
            hasIncomingRiver = true;
            incomingRiver = (FieldDirection)(riverData - 128);
	}
	else {
            hasIncomingRiver = false;
	}
		
	riverData = reader.ReadByte();
	if (riverData >= 128) {
            hasOutgoingRiver = true;
            outgoingRiver = (FieldDirection)(riverData - 128);
	}
	else {
            hasOutgoingRiver = false;
	}
		
	int roadFlags = reader.ReadByte();
	for (int i = 0; i < roads.Length; i++) {
            roads[i] = (roadFlags & (1 << i)) != 0;
	}
        
        // Movement cost is normal by default and fast with any road, and slow terrain overrides
        // both. For example, a slow-textured field with a road still costs the slow amount.
        terrainWeight = DependenciesContainerMainGame.Instance.WorldData.NormalSpeedFieldCost;
        if (HasRoads)
        {
            terrainWeight = DependenciesContainerMainGame.Instance.WorldData.FastSpeedFieldCost;
        }
        if (TerrainTypeIndex == DependenciesContainerMainGame.Instance.WorldData.SlowSpeedTextureIndex)
        {
            terrainWeight = DependenciesContainerMainGame.Instance.WorldData.SlowSpeedFieldCost;
        }
        ShaderData.RefreshVisibility(this);
    }

    /// <summary>
    /// Sets the height from elevation, then copies it, negated, into the UI rect's z.
    /// </summary>
    private void RefreshPosition()
    {
        Vector3 position = transform.localPosition;
        position.y = elevation * SingletonScriptableObject<FieldMetrics>.Instance.ElevationStep;
        transform.localPosition = position;

        Vector3 uiPosition = uiRect.localPosition;
        uiPosition.z = -position.y;
        uiRect.localPosition = uiPosition;
    }

    #region Highlighting
    
    /// <summary>
    /// Child 0 of the UI rect is the general highlight and child 1 is the loot highlight; both need
    /// an Image component.
    /// </summary>
    public void DisableHighlight()
    {
        var highlight = uiRect.GetChild(0).GetComponent<Image>();
        highlight.enabled = false;
    }

    public void DisableLootHighlight()
    {
        var highlight = uiRect.GetChild(1).GetComponent<Image>();
        highlight.enabled = false;
    }

    public void EnableHighlight(Color color)
    {
        var highlight = uiRect.GetChild(0).GetComponent<Image>();
        highlight.color = color;
        highlight.enabled = true;
    }

    public void EnableHighlight(Color color, Sprite sprite)
    {
        SetSprite(sprite);
        EnableHighlight(color);
    }

    public void EnableLootHighlight(Color color)
    {
        var highlight = uiRect.GetChild(1).GetComponent<Image>();
        highlight.color = color;
        highlight.enabled = true;
    }
    
    public void EnableLootHighLight(Color color, Sprite sprite)
    {
        SetLootSprite(sprite);
        EnableLootHighlight(color);
    }
    
    #endregion
    
    /// <summary>
    /// The label's Text sits on the UI rect itself, not on a child.
    /// </summary>
    public void SetLabel(String text)
    {
      var label = uiRect.GetComponent<Text>();
      label.text = text;
    }

    public void SetSprite(Sprite sprite)
    {
        var highlight = uiRect.GetChild(0).GetComponent<Image>();
        highlight.sprite = sprite;
    }

    public void SetLootSprite(Sprite sprite)
    {
        var highlight = uiRect.GetChild(1).GetComponent<Image>();
        highlight.sprite = sprite;
    }

    /// <summary>
    /// Sets elevation and exploration directly, with no position update, refresh or river check.
    /// </summary>
    public void Construct__(int elevation, bool isExplored)
    {
        this.elevation = elevation;
        IsExplored = isExplored;
    }

    /// <summary>
    /// Only positive amounts are passed to the player data model.
    /// </summary>
    public void AddToInventory(int PickedUpFuel, int PickedUpUranium, int PickedUpScrap)
    {
        var playerDataModel = DependenciesContainer.Instance.PlayerDataModel;
        
        if (PickedUpFuel > 0)
        {
            playerDataModel.AddFuel(PickedUpFuel);
        }
        
        
        if (PickedUpUranium > 0)
        {
            playerDataModel.AddUranium(PickedUpUranium);
        }
        
        if (PickedUpScrap > 0)
        {
            playerDataModel.AddScrap(PickedUpScrap);
        }
    }
    
    public void LootPickUpStage()
    {
        if (bigLootPile == null)
        {
            return;
        }
        
        // Each step shrinks the pile and hands over an equal share of what is left, dividing by
        // the steps remaining. For example, 30 fuel over 3 steps gives 10, then 20 over 2 gives
        // 10, then 10 over 1 gives 10. Integer remainders carry over, and the last step takes the
        // rest.
        bigLootPile.localScale -= new Vector3(0.1f,0,0.1f);
        var PickedUpFuel = Fuel / currentLootStage;
        var PickedUpUranium = Uranium / currentLootStage;
        var PickedUpScrap = Scrap / currentLootStage;
        
        AddToInventory(PickedUpFuel, PickedUpUranium, PickedUpScrap);
        
        Fuel -= PickedUpFuel;
        Uranium -= PickedUpUranium;
        Scrap -= PickedUpScrap;
        
        currentLootStage -= 1;
        
        // Once all three amounts reach zero, the pile is removed, with sync on by default.
        if (Fuel == 0 && Uranium == 0 && Scrap == 0)
        {
            RessetLootPile();
        }
    }
    /// <summary>
    /// With sync, the network controller is told first. Then every child object of this field is
    /// destroyed and all loot counters and flags are reset.
    /// </summary>
    public void RessetLootPile(bool sync = true)
    {
        if (sync)
        {
            fieldNetworkController.RemoveLootPile(index);
        }
        
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }
        DisableLootHighlight();
        deathsOnField = 0;
        currentLootStage = 0;
        Fuel = 0;
        Uranium = 0;
        Scrap = 0;
        FieldWithLoot = false;
        LootSpawned = false;
        YourLoot = false;

    }

    /// <summary>
    /// Marks the loot as spawned, destroys the child objects and sets the pickup steps to the death
    /// count capped at maxAmountOfNeededClicks. For example, 5 deaths with a cap of 3 gives 3
    /// steps.
    /// </summary>
    public void RemoveSmallPiles()
    {
        LootSpawned = true;
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }
        
        if (deathsOnField <= maxAmountOfNeededClicks)
        {
            currentLootStage = deathsOnField;
        }
        else if (deathsOnField > maxAmountOfNeededClicks)
        {
            currentLootStage = maxAmountOfNeededClicks;
        }
    }
}
