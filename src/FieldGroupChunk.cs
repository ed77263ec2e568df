using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block of fields drawn as one mesh. After a change it rebuilds, once at the end of the frame,
/// the terrain (a hex per field at its height) with the collider rays hit, and the fields' props.
/// It also makes the fields' resource piles.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshCollider))]
public class FieldGroupChunk : MonoBehaviour
{
    [SerializeField]
    private ResourcePool resourcePoolPrefab;

    private readonly List<Field> fields = new List<Field>();
    private readonly Dictionary<Field, int> propLevels = new Dictionary<Field, int>();

    /// <summary>
    /// The chunk takes the field and its label as children.
    /// </summary>
    public void AddField(Field field)
    {
        fields.Add(field);
        field.Chunk = this;
        field.transform.SetParent(transform, false);
        field.UiRect.SetParent(transform, false);
    }

    /// <summary>
    /// Marks the chunk for a rebuild; LateUpdate runs while it is enabled and switches it off.
    /// </summary>
    public void Refresh()
    {
        enabled = true;
    }

    public ResourcePool CreateResourcePool(Field field, FieldResourceData resourceData)
    {
        ResourcePool pool = Instantiate(resourcePoolPrefab, transform);
        pool.transform.localPosition = field.Position;
        return pool;
    }

    private void LateUpdate()
    {
        Triangulate();
        foreach (Field field in fields)
        {
            RefreshProp(field);
        }
        enabled = false;
    }

    private void Triangulate()
    {
        FieldMetrics metrics = SingletonScriptableObject<FieldMetrics>.Instance;
        float inner = metrics.InnerRadius, outer = metrics.OuterRadius;
        Vector3[] corners =
        {
            new Vector3(0f, 0f, outer), new Vector3(inner, 0f, 0.5f * outer), new Vector3(inner, 0f, -0.5f * outer),
            new Vector3(0f, 0f, -outer), new Vector3(-inner, 0f, -0.5f * outer), new Vector3(-inner, 0f, 0.5f * outer)
        };
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        foreach (Field field in fields)
        {
            int centre = vertices.Count;
            vertices.Add(field.Position);
            for (int i = 0; i < 6; i++)
            {
                vertices.Add(field.Position + corners[i]);
                triangles.AddRange(new[] { centre, centre + 1 + i, centre + 1 + (i + 1) % 6 });
            }
        }
        Mesh mesh = new Mesh { name = "Terrain", vertices = vertices.ToArray(), triangles = triangles.ToArray() };
        GetComponent<MeshFilter>().mesh = mesh;
        GetComponent<MeshCollider>().sharedMesh = mesh;
    }

    /// <summary>
    /// Prop level N places Props[N - 1]; a changed level replaces the prop, 0 removes it.
    /// </summary>
    private void RefreshProp(Field field)
    {
        FieldProp[] props = FieldGroup.Instance.FieldPropContainer.Props;
        int level = field.HasTerrainProp && field.TerrainPropLevel <= props.Length ? field.TerrainPropLevel : 0;
        propLevels.TryGetValue(field, out int placed);
        if (placed != level)
        {
            if (field.Prop != null)
            {
                Destroy(field.Prop.gameObject);
            }
            field.Prop = level > 0 ? Instantiate(props[level - 1], transform) : null;
            propLevels[field] = level;
        }
        if (field.Prop != null)
        {
            field.Prop.transform.localPosition = field.Position;
            field.Prop.transform.localRotation = Quaternion.Euler(0f, field.PropRotation, 0f);
        }
    }
}
