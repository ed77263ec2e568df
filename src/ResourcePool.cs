using System;
using UnityEngine;

/// <summary>
/// The resource pile on a field. A field with resource index N starts with N times
/// resourcesPerIndex; mining takes from it until it is empty.
/// </summary>
public class ResourcePool : MonoBehaviour
{
    [SerializeField]
    private int resourcesPerIndex = 100;

    public event Action OnResourcesEmpty;

    /// <summary>
    /// Raised with the amount taken from the pile, which the field sends on to the network.
    /// </summary>
    public event Action<int> OnResourcesChanged;

    public Field Field { get; private set; }

    /// <summary>
    /// Set directly with the total the server sends; setting it raises no event.
    /// </summary>
    public int Resources { get; set; }

    public void Init(Field field)
    {
        Field = field;
        Resources = field.ResourceIndex * resourcesPerIndex;
    }

    /// <summary>
    /// Takes up to amount and returns what is left; an emptied pile reports it.
    /// </summary>
    public int Mine(int amount)
    {
        Resources -= Mathf.Min(amount, Resources);
        if (Resources == 0)
        {
            OnResourcesEmpty?.Invoke();
        }
        return Resources;
    }
}
