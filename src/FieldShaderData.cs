using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the terrain shader reads per field: its terrain texture, whether it is seen and whether it
/// was ever explored. A field sent to AddTransitioningField fades its VisibilityFade toward its
/// visibility, a step each frame.
/// </summary>
public class FieldShaderData : MonoBehaviour
{
    [SerializeField]
    private float transitionSpeed = 4f;

    private byte[] terrain = new byte[0];
    private byte[] visibility = new byte[0];
    private readonly List<Field> transitioningFields = new List<Field>();

    /// <summary>
    /// Makes room for a map of that many fields, all unseen, and drops running fades.
    /// </summary>
    public void Initialize(int fieldCount)
    {
        terrain = new byte[fieldCount];
        visibility = new byte[fieldCount];
        transitioningFields.Clear();
    }

    public void RefreshTerrain(Field field)
    {
        terrain[field.Index] = (byte)field.TerrainTypeIndex;
    }

    /// <summary>
    /// 255 while seen, 128 when only explored, 0 when never reached.
    /// </summary>
    public void RefreshVisibility(Field field)
    {
        visibility[field.Index] = (byte)(field.IsVisible ? 255 : field.IsExplored ? 128 : 0);
    }

    public void AddTransitioningField(Field field)
    {
        RefreshVisibility(field);
        if (!transitioningFields.Contains(field))
        {
            transitioningFields.Add(field);
        }
    }

    private void LateUpdate()
    {
        float step = transitionSpeed * Time.deltaTime;
        for (int i = transitioningFields.Count - 1; i >= 0; i--)
        {
            Field field = transitioningFields[i];
            float target = field.IsVisible ? 1f : 0f;
            float fade = field.VisibilityFade;
            field.VisibilityFade = Mathf.Abs(target - fade) <= step ? target : fade + (target > fade ? step : -step);
            if (field.VisibilityFade == target)
            {
                transitioningFields.RemoveAt(i);
            }
        }
    }
}
