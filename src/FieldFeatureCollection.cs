/*
 * Picks a prefab by scaling a fraction below 1 to an index.
 */
using System;
using UnityEngine;

[Serializable]
public struct FieldFeatureCollection
{
    public Transform[] prefabs;

    public Transform Pick(float choice)
    {
        return prefabs[(int)(choice * prefabs.Length)];
    }
}
