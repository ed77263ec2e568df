/*
 * Serializable record of one field's terrain, heights, resource, wall, rivers, roads and
 * exploration.
 */
using System;
using UnityEngine;

[Serializable]
public class FieldData
{
    public int TerrainTypeIndex;
    public int Elevation;
    public int WaterLevel;
    public int ResourceIndex;
    public bool Walled;
    public bool HasIncomingRiver;
    public bool HasOutGoingRiver;
    public bool[] Roads;
    public bool IsExplored;
    public FieldDirection IncomingRiver;
    public FieldDirection OutgoingRiver;
}
