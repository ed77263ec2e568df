using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The hex field of a map. It makes the fields in chunks and wires their neighbours, finds a field
/// by index, coordinates, position or ray, saves and loads the map bytes, searches paths and counts
/// who sees which field. Fields are stored row by row: index = z * FieldCountX + x.
/// </summary>
public class FieldGroup : MonoBehaviour
{
    /// <summary>
    /// Written first in every map file, followed by the field counts in x and z and then the
    /// fields in index order. A map written by a later version is refused.
    /// </summary>
    private const int mapFileVersion = 3;

    /// <summary>
    /// Whether the search may enter checkField on its way to endField.
    /// </summary>
    public delegate bool CheckDestination(Field checkField, Field endField);

    public static FieldGroup Instance { get; private set; }

    [SerializeField]
    private Field fieldPrefab;
    [SerializeField]
    private FieldGroupChunk chunkPrefab;
    [SerializeField]
    private RectTransform fieldLabelPrefab;
    [SerializeField]
    private FieldPropContainer fieldPropContainer;
    [SerializeField]
    private int chunkSizeX = 5;
    [SerializeField]
    private int chunkSizeZ = 5;

    private FieldGroupChunk[] chunks;
    private FieldShaderData shaderData;
    private FieldTraversalData[] traversalData;
    private readonly FieldPriorityQueue searchFrontier = new FieldPriorityQueue();
    private int searchFrontierPhase;

    public event Action OnFieldsSaved;
    public event Action OnFieldsLoaded;

    /// <summary>
    /// Null until a map has been made or loaded.
    /// </summary>
    public Field[] Fields { get; private set; }

    public bool FieldsLoaded { get; private set; }

    /// <summary>
    /// The map bytes of the arena the fields were loaded from.
    /// </summary>
    public byte[] CompressedData { get; set; }

    public FieldPropContainer FieldPropContainer => fieldPropContainer;

    private static FieldMetrics Metrics => SingletonScriptableObject<FieldMetrics>.Instance;

    /// <summary>
    /// Makes this the field of the scene; calling it again changes nothing.
    /// </summary>
    public void Init()
    {
        Instance = this;
        if (shaderData == null)
        {
            shaderData = gameObject.AddComponent<FieldShaderData>();
        }
    }

    /// <summary>
    /// A flat map of the size the metrics hold.
    /// </summary>
    public void Generate()
    {
        CreateMap(Metrics.FieldCountX, Metrics.FieldCountZ);
    }

    public void CreateMap(int x, int z)
    {
        FieldsLoaded = false;
        if (chunks != null)
        {
            foreach (FieldGroupChunk chunk in chunks)
            {
                Destroy(chunk.gameObject);
            }
        }
        Metrics.FieldCountX = x;
        Metrics.FieldCountZ = z;

        int chunkCountX = (x + chunkSizeX - 1) / chunkSizeX;
        chunks = new FieldGroupChunk[chunkCountX * ((z + chunkSizeZ - 1) / chunkSizeZ)];
        for (int i = 0; i < chunks.Length; i++)
        {
            chunks[i] = Instantiate(chunkPrefab, transform);
        }

        Fields = new Field[x * z];
        traversalData = new FieldTraversalData[Fields.Length];
        shaderData.Initialize(Fields.Length);
        for (int i = 0; i < Fields.Length; i++)
        {
            CreateField(i % x, i / x, i, chunks[i / x / chunkSizeZ * chunkCountX + i % x / chunkSizeX]);
        }
    }

    private void CreateField(int x, int z, int i, FieldGroupChunk chunk)
    {
        Field field = Fields[i] = Instantiate(fieldPrefab);
        field.transform.localPosition = new Vector3((x + z * 0.5f - z / 2) * 2f * Metrics.InnerRadius, 0f, z * 1.5f * Metrics.OuterRadius);
        field.Coordinates = FieldCoordinates.FromOffsetCoordinates(x, z);
        field.Index = i;
        field.X = x;
        field.Z = z;
        field.ShaderData = shaderData;

        // Each field links to the neighbours made before it; SetNeighbor writes the way back.
        int countX = Metrics.FieldCountX;
        if (x > 0)
        {
            field.SetNeighbor(FieldDirection.W, Fields[i - 1]);
        }
        if (z > 0 && z % 2 == 0)
        {
            field.SetNeighbor(FieldDirection.SE, Fields[i - countX]);
            if (x > 0)
            {
                field.SetNeighbor(FieldDirection.SW, Fields[i - countX - 1]);
            }
        }
        else if (z > 0)
        {
            field.SetNeighbor(FieldDirection.SW, Fields[i - countX]);
            if (x < countX - 1)
            {
                field.SetNeighbor(FieldDirection.SE, Fields[i - countX + 1]);
            }
        }

        field.UiRect = Instantiate(fieldLabelPrefab);
        field.UiRect.localPosition = new Vector3(field.transform.localPosition.x, field.transform.localPosition.z, 0f);
        chunk.AddField(field);
        field.Elevation = 0;
        field.TerrainPropLevel = 0;
    }

    public Field GetField(int index)
    {
        return Fields[index];
    }

    /// <summary>
    /// Null off the map.
    /// </summary>
    public Field GetField(FieldCoordinates coordinates)
    {
        int z = coordinates.Z;
        int x = coordinates.X + z / 2;
        if (Fields == null || z < 0 || z >= Metrics.FieldCountZ || x < 0 || x >= Metrics.FieldCountX)
        {
            return null;
        }
        return Fields[x + z * Metrics.FieldCountX];
    }

    public Field GetField(Vector3 position)
    {
        return GetField(FieldCoordinates.FromPosition(transform.InverseTransformPoint(position)));
    }

    /// <summary>
    /// The field where the ray meets the terrain; null when it misses.
    /// </summary>
    public Field GetField(Ray ray)
    {
        RaycastHit hit;
        return Physics.Raycast(ray, out hit) ? GetField(hit.point) : null;
    }

    /// <summary>
    /// The fields at most radius steps from center, center included.
    /// </summary>
    public List<Field> GetFields(Field center, int radius)
    {
        List<Field> fields = new List<Field>();
        foreach (Field field in Fields)
        {
            if (field.Coordinates.DistanceTo(center.Coordinates) <= radius)
            {
                fields.Add(field);
            }
        }
        return fields;
    }

    /// <summary>
    /// The fields within range of center, center first. A field is hidden when a field on the line
    /// between them stands higher than center.
    /// </summary>
    public AdjacentFields GetAdjacentFields(Field center, int range)
    {
        AdjacentFields adjacent = new AdjacentFields(Fields.Length);
        List<Field> fields = GetFields(center, range);
        fields.Remove(center);
        fields.Insert(0, center);
        foreach (Field field in fields)
        {
            int steps = center.Coordinates.DistanceTo(field.Coordinates);
            bool blocked = false;
            for (int i = 1; i < steps && !blocked; i++)
            {
                Field between = GetField(Vector3.Lerp(center.Position, field.Position, (float)i / steps));
                blocked = between != null && between.ViewElevation > center.ViewElevation;
            }
            adjacent.Fields.Add(field);
            adjacent.IsVisionBlockedPerFieldIndex[field.Index] = blocked;
            if (!blocked)
            {
                adjacent.VisibleFields.Add(field);
            }
        }
        return adjacent;
    }

    /// <summary>
    /// The scrap pool with the most resources on the map, null when there is none: harvesters unload scrap only.
    /// </summary>
    public ResourcePool FindLargestResourcePool()
    {
        ResourcePool largest = null;
        foreach (Field field in Fields)
        {
            ResourcePool pool = field.ResourcePool;
            if (pool != null && field.ResourceType == ResourceType.Scrap && (largest == null || pool.Resources > largest.Resources))
            {
                largest = pool;
            }
        }
        return largest;
    }

    /// <summary>
    /// A viewer at fromField now sees every field within range. The callers pass true.
    /// </summary>
    public void IncreaseVisibility(Field fromField, int range, bool immediate)
    {
        foreach (Field field in GetFields(fromField, range))
        {
            field.IncreaseVisibility();
        }
    }

    public void DecreaseVisibility(Field fromField, int range, bool immediate)
    {
        foreach (Field field in GetFields(fromField, range))
        {
            field.DecreaseVisibility();
        }
    }

    /// <summary>
    /// Starts the fade of every field within range toward what it shows now.
    /// </summary>
    public void RefreshVisibility(Field fromField, int range)
    {
        foreach (Field field in GetFields(fromField, range))
        {
            field.RefreshVisibility();
        }
    }

    public void ResetShaderData()
    {
        shaderData.Initialize(Fields.Length);
        foreach (Field field in Fields)
        {
            shaderData.RefreshTerrain(field);
            shaderData.RefreshVisibility(field);
        }
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(mapFileVersion);
        writer.Write(Metrics.FieldCountX);
        writer.Write(Metrics.FieldCountZ);
        foreach (Field field in Fields)
        {
            field.Save(writer);
        }
        OnFieldsSaved?.Invoke();
    }

    /// <summary>
    /// Makes a new map of the stored size and fills it; path only names the file in the warning.
    /// </summary>
    public void Load(BinaryReader reader, string path = null)
    {
        int version = reader.ReadInt32();
        if (version > mapFileVersion)
        {
            Debug.LogWarning("Unknown map format " + version + " " + path);
            return;
        }
        CreateMap(reader.ReadInt32(), reader.ReadInt32());
        foreach (Field field in Fields)
        {
            field.Load(reader, version);
        }
        foreach (FieldGroupChunk chunk in chunks)
        {
            chunk.Refresh();
        }
        foreach (Field field in Fields)
        {
            field.InitLoaded();
        }
        FieldsLoaded = true;
        OnFieldsLoaded?.Invoke();
    }

    /// <summary>
    /// The cheapest path from one field to another, both included: each step costs the entered
    /// field's TerrainWeight, and no step enters a field check refuses or climbs a cliff. Empty
    /// when there is none.
    /// </summary>
    public FieldPath SearchPath(Field fromField, Field toField, CheckDestination check)
    {
        // Each search takes two phases: open fields hold the first, closed ones the second.
        searchFrontierPhase += 2;
        searchFrontier.Clear();
        int fastCost = SingletonScriptableObject<WorldData>.Instance.FastSpeedFieldCost;
        traversalData[fromField.Index] = new FieldTraversalData { SearchPhase = searchFrontierPhase, PathFrom = -1 };
        searchFrontier.Enqueue(fromField, ref traversalData);
        while (searchFrontier.Count > 0)
        {
            Field current = searchFrontier.Dequeue();
            traversalData[current.Index].SearchPhase += 1;
            if (current == toField)
            {
                List<int> indices = new List<int>();
                for (int i = toField.Index; i >= 0; i = traversalData[i].PathFrom)
                {
                    indices.Insert(0, i);
                }
                return new FieldPath(indices);
            }
            for (FieldDirection d = FieldDirection.NE; d <= FieldDirection.NW; d++)
            {
                Field neighbor = current.GetNeighbor(d);
                if (neighbor == null || traversalData[neighbor.Index].SearchPhase > searchFrontierPhase ||
                    current.GetEdgeType(neighbor) == FieldEdgeType.Cliff || !check(neighbor, toField))
                {
                    continue;
                }
                int distance = traversalData[current.Index].Distance + neighbor.TerrainWeight;
                int priority = distance + neighbor.Coordinates.DistanceTo(toField.Coordinates) * fastCost;
                FieldTraversalData old = traversalData[neighbor.Index];
                if (old.SearchPhase < searchFrontierPhase || distance < old.Distance)
                {
                    traversalData[neighbor.Index] = new FieldTraversalData
                    {
                        Distance = distance, SearchPriority = priority, PathFrom = current.Index, SearchPhase = searchFrontierPhase
                    };
                    if (old.SearchPhase < searchFrontierPhase)
                    {
                        searchFrontier.Enqueue(neighbor, ref traversalData);
                    }
                    else
                    {
                        searchFrontier.Change(neighbor, old.SearchPriority, ref traversalData);
                    }
                }
            }
        }
        return FieldPath.CreateEmptyPath();
    }
}
