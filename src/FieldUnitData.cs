/*
 * Serialisable record of a unit's field coordinates and orientation, filled by FieldUnit.Save.
 */
using System;
using UnityEngine;

[Serializable]
public class FieldUnitData
{
    public FieldCoordinates Coordinates;
    public float Orientation;
}
