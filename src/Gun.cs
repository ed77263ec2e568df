using UnityEngine;

/// <summary>
/// Marks a gun on a unit's model; bullets and muzzle flashes start at its muzzle.
/// </summary>
public class Gun : MonoBehaviour
{
    [SerializeField] private Transform muzzle;

    public Transform GunTransform => muzzle != null ? muzzle : transform;
}
