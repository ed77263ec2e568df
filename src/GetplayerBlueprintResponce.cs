/*
 * Blueprint as returned by the server: id, unit type, name and part ids.
 */
using UnityEngine;
using System;


[Serializable]
public class GetplayerBlueprintResponce
{
    public int id;
    public UnitType unitType;
    public string name;
    public int[] unitPartIds;
}
