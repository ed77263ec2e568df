/// <summary>
/// A unit part of the catalog as the server sends it.
/// </summary>
[System.Serializable]
public class UnitPartResponse
{
    /// <summary>
    /// Public fields on a [System.Serializable] class, so Unity's serialization can fill them; the
    /// enum fields hold their underlying int values.
    /// </summary>
    public int id;
    public string name;
    public UnitPartType partType;
    public UnitType unitType;
    public UnitPartAvailabilityState availablility;
    public int buildCost;
    public int weight;
    public float buildTime;
    public int respawnTime;
    public int attackSpeed;
    public int damagePerSecond;
    public int tier;
    public int uraniumCost;
    public int fuelCost;
    public int scrapCost;
    public int playerXp;
    public int enemyXp;
    public int attack;
    public int armor;
    public int speed;
    public int range;
    public int health;
    public int vision;
    public int mountCount;
    public MovementSkill movementSkill;
    /// <summary>
    /// These three drop fields match UnitController's ScrapDrop, FuelDrop and UraniumDrop stats by
    /// name.
    /// </summary>
    public int scrapDrop;
    public int fuelDrop;
    public int uraniumDrop;
}
