// Stand-in for the outline effect package's OutlineEffectRenderer, written for this project: nothing is drawn;
// it keeps the renderers to outline, with their colour and sorting, and the renderers that hide outlines.
using System.Collections.Generic;
using UnityEngine;

public class OutlineEffectRenderer : MonoBehaviour
{
    public enum SortingType
    {
        Overlay,
        DepthFiltered,
        Always,
    }

    private readonly Dictionary<Renderer, (Color color, SortingType sorting)> outlined = new Dictionary<Renderer, (Color, SortingType)>();
    private readonly HashSet<Renderer> excluders = new HashSet<Renderer>();

    public IReadOnlyDictionary<Renderer, (Color color, SortingType sorting)> Outlined => outlined;
    public IReadOnlyCollection<Renderer> Excluders => excluders;

    public void AddRenderers(List<Renderer> renderers, Color color, SortingType sortingType)
    {
        foreach (Renderer renderer in renderers) outlined[renderer] = (color, sortingType);
    }

    public void RemoveRenderers(List<Renderer> renderers)
    {
        foreach (Renderer renderer in renderers) outlined.Remove(renderer);
    }

    public void AddExcluders(List<Renderer> renderers)
    {
        excluders.UnionWith(renderers);
    }
}
