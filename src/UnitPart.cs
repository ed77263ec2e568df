/*
 * Data for one unit part: its stats, costs and experience, mount points, movement skill, types and
 * prefab. Values are read through Get properties and written through separate write-only Set
 * properties. Most setters take text and convert it: numbers by int.TryParse, the stackable flag
 * by bool.TryParse and enum fields by Enum.Parse. Mount points are added through addMount.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitPart
{
    private int unitPartId;
    private string partName;
    private int tier;
    private int armyValue;
    private int cost;
    private int playerXP;
    private int enemyXP;

    private int attack;
    private int armor;
    private int speed;
    private int range;
    private int health;
    private int vision;

    /// <summary>
    /// Kept as its own value, written only by SetTotalValue, not worked out from the stats.
    /// </summary>
    private int totalValue;

    /// <summary>
    /// Unlike most fields, its setter takes an int directly with no parsing.
    /// </summary>
    private int nrOfFoundParts;

    private bool stackable;

    /// <summary>
    /// Starts empty and grows only through addMount; GetMounts hands out this same list, so a
    /// caller's changes to it change this part.
    /// </summary>
    private List<UnitPartLocation> mounts = new List<UnitPartLocation>();
    private MovementSkill movementSkill;

    private UnitType unitName;
    private UnitPartType unitPartType;
    private GameObject unitPartPrefab;

    private UnitPartAvailabilityState availabilityState; 

    public int UnitPartId
    {
        get { return unitPartId; }
    }

    public string GetPartName
    {
        get { return partName; }
    }

    public string SetPartName
    {
        set { partName = value; }
    }

    public int GetTier
    {
        get { return tier; }
    }

    public string SetTier
    {
        // int.TryParse writes 0 when the text is not an integer, e.g. "two" or "", so a failed
        // parse replaces the earlier tier with 0 rather than keeping it. The same holds for every
        // int setter below that takes text.
        set { int.TryParse(value, out tier); }
    }

    public int GetArmyValue
    {
        get { return armyValue; }
    }

    public string SetArmyValue
    {
        set { int.TryParse(value, out armyValue); }
    }

    public int GetCost
    {
        get { return cost; }
    }

    public string SetCost
    {
        set { int.TryParse(value, out cost); }
    }

    public int GetPlayerXP
    {
        get { return playerXP; }
    }

    public string SetPlayerXP
    {
        set { int.TryParse(value, out playerXP); }
    }

    public int GetEnemyXP
    {
        get { return enemyXP; }
    }

    public string SetEnemyXP
    {
        set { int.TryParse(value, out enemyXP); }
    }

    public int GetAttack
    {
        get { return attack; }
    }

    public string SetAttack
    {
        set { int.TryParse(value, out attack); }
    }

    public int GetArmor
    {
        get { return armor; }
    }

    public string SetArmor
    {
        set { int.TryParse(value, out armor); }
    }

    public int GetSpeed
    {
        get { return speed; }
    }

    public string SetSpeed
    {
        set { int.TryParse(value, out speed); }
    }

    public int GetRange
    {
        get { return range; }
    }

    public string SetRange
    {
        set { int.TryParse(value, out range); }
    }

    public int GetHealth
    {
        get { return health; }
    }

    public string SetHealth
    {
        set { int.TryParse(value, out health); }
    }

    public int GetVision
    {
        get { return vision; }
    }

    public string SetVision
    {
        set { int.TryParse(value, out vision); }
    }

    public int GetTotalValue
    {
        get { return totalValue; }
    }

    public string SetTotalValue
    {
        set { int.TryParse(value, out totalValue); }
    }

    public int GetNrOfFoundParts
    {
        get { return nrOfFoundParts; }
    }

    public int SetNrOfFoundParts
    {
        set { nrOfFoundParts = value; }
    }

    public bool GetStackable
    {
        get { return stackable; }
    }

    public string SetStackable
    {
        // bool.TryParse accepts "true" or "false" in any case; other text, such as "1", leaves the
        // flag false.
        set { if(!bool.TryParse(value, out stackable)) stackable = false; } 
    }

    public List<UnitPartLocation> GetMounts
    {
        get { return mounts; }
    }

    //Adds the mounting point to the list if its not a zero/FALSE.
    public void addMount(string boolstate, UnitPartLocation mount)
    {
        // Exact match only: "1" or "TRUE" adds the mount, while "true", "0" or "FALSE" do not.
        // Calling it twice with the same mount adds it twice.
        if(boolstate == "1" || boolstate == "TRUE")
            mounts.Add(mount);

    }

    public MovementSkill GetMovementSkill
    {
        get { return movementSkill; }
    }

    public string SetMovementSkill
    {
        // Enum.Parse is case-sensitive and throws on an unknown or empty name. A numeric string
        // such as "2" is taken as that underlying value. The same holds for the other enum setters
        // below.
        set { movementSkill = (MovementSkill)System.Enum.Parse(typeof(MovementSkill), value);}
    }

    public UnitType GetUnitName
    {
        get { return unitName; }
    }

    public string SetUnitName
    {
        set { unitName = (UnitType)System.Enum.Parse(typeof(UnitType), value); }
    }

    public UnitPartType GetUnitPartType
    {
        get { return unitPartType; }
    }

    public string SetUnitPartType
    {
        set { unitPartType = (UnitPartType)System.Enum.Parse(typeof(UnitPartType), value); }
    }

    public UnitPartAvailabilityState GetAvailabilityState
    {
        get { return availabilityState; }
    }

    public string SetAvailabilityState
    {
        set { availabilityState = (UnitPartAvailabilityState)System.Enum.Parse(typeof(UnitPartAvailabilityState), value); }
    }

    public GameObject GetUnitPartPrefab
    {
        get { return unitPartPrefab; }
    }

    public GameObject SetUnitPartPrefab
    {
        // The prefab is stored as given, with no parsing.
        set { unitPartPrefab = value; }
    }
}
