/*
 * While enabled, registers this object's Renderer with the assigned OutlineEffectRenderer using
 * the chosen color and sorting type, and unregisters it when disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class Outline : MonoBehaviour
{
    [SerializeField]
    private OutlineEffectRenderer outlineEffect;
    [SerializeField] private Color color = Color.cyan;
    [SerializeField]
    OutlineEffectRenderer.SortingType sortingType = OutlineEffectRenderer.SortingType.DepthFiltered;

    List<Renderer> renderers;

    private void OnEnable()
    {
        AddOutlineObject();
    }

    private void OnDisable()
    {
        RemoveOutlineObject();
    }

    private void AddOutlineObject()
    {

        // The list is built once and reused, so removal passes the same list instance that was
        // added.
        if (renderers == null)
        {
            renderers = new List<Renderer> { GetComponent<Renderer>() };
        }

        if (outlineEffect)
            outlineEffect.AddRenderers(renderers, color, sortingType);
    }

    private void RemoveOutlineObject()
    {
        if (outlineEffect)
            outlineEffect.RemoveRenderers(renderers);
    }

    /// <summary>
    /// Removes the outline while the component stays enabled; the next OnEnable adds it again.
    /// </summary>
    public void DisableOutline()
    {
        RemoveOutlineObject();
    }
}
