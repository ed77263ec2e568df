using UnityEngine;

/// <summary>
/// A decoration standing on a field (a rock, a wreck); the prefab's name is shown in the editor's
/// prop list.
/// </summary>
public class FieldProp : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
