using UnityEngine;

/// <summary>
/// Fills a component reference that the inspector left empty.
/// </summary>
public class ComponentRetriever
{
    /// <summary>
    /// Returns the current component when it is set, otherwise the one on the source object.
    /// </summary>
    public T RetrieveComponent<T>(T current, GameObject source) where T : Component
    {
        return current != null ? current : source.GetComponent<T>();
    }
}
