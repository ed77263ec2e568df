using System;
using UnityEngine;

/// <summary>
/// The resource pile on a field. A field with resource index N starts with N times
/// resourcesPerIndex; harvesters take from it until it is empty.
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

    private int resources;

    /// <summary>
    /// Set on every client with the total the server sends; a pile set to nothing reports that it
    /// is empty.
    /// </summary>
    public int Resources
    {
        get { return resources; }
        set
        {
            resources = value;
            if (resources == 0)
            {
                OnResourcesEmpty?.Invoke();
            }
        }
    }

    public void Init(Field field)
    {
        Field = field;
        resources = field.ResourceIndex * resourcesPerIndex;
    }

    /// <summary>
    /// Server: takes up to amount and returns what is left, which the server then sends to every
    /// client.
    /// </summary>
    public int Mine(int amount)
    {
        resources -= Mathf.Min(amount, resources);
        return resources;
    }

    /// <summary>
    /// A harvester takes up to amount: the amount taken is reported, for the server to mine it, and
    /// returned.
    /// </summary>
    public int Harvest(int amount)
    {
        int mined = Mathf.Min(amount, resources);
        OnResourcesChanged?.Invoke(mined);
        return mined;
    }
}
