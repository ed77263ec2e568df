/*
 * Resource pairs an amount with a type, and ResourceCollection keeps one counter per type. Every
 * change goes through AddResource with an amount and a type, subtraction adds the negated amount,
 * and a type outside the three is ignored on add and reads as 0.
 */
using UnityEngine;


[System.Serializable]
public struct Resource
{
    public int Amount { get; set; }
    public ResourceType Type { get; set; }
}


[System.Serializable]
public class ResourceCollection
{
    public int Scrap { get { return scrap; } }
    public int Fuel { get { return fuel; } }
    public int Uranium { get { return uranium; } }

    private int scrap;
    private int fuel;
    private int uranium;

    public void Clear()
    {
        scrap = fuel = uranium = 0;
    }

    public void AddResource(Resource resource)
    {
        AddResource(resource.Amount, resource.Type);
    }

    public void SubtractResource(int amount, ResourceType type)
    {
        // There is no floor at zero: subtracting 7 from 5 scrap leaves -2.
        AddResource(-amount, type);
    }

    public void AddResource(int amount, ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Scrap:
                scrap += amount;
                break;
            case ResourceType.Fuel:
                fuel += amount;
                break;
            case ResourceType.Uranium:
                uranium += amount;
                break;
            default:
                break;
        }
    }

    public int GetResources(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Scrap:
                return scrap;
            case ResourceType.Fuel:
                return fuel;
            case ResourceType.Uranium:
                return uranium;
            default:
                return 0;
        }
    }
}
