/*
 * Abstract unit type that adds an inspector-set fuel transfer speed.
 */
using Stores;
using UnityEngine;

public abstract class OfficerUnit : Unit
{
    [SerializeField]
    private float fuelTransferSpeed;
    public float FuelTransferSpeed
    {
        get
        {
            return fuelTransferSpeed;
        }
        set
        {
            fuelTransferSpeed = value;
        }
    }
}
