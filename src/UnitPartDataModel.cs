/*
 * Holds one unit part's stats, costs, resource drops and XP values, built from server response
 * records. FromUnitPartsResponse maps a response array element by element, passing every field
 * through the long constructor. The constructor stores each value unchanged except build time.
 * Availability, prefab and the purchased flag are the only settable values, so other code can
 * update them after loading. The prefab and purchased flag are never filled by a constructor.
 */
using UnityEngine;

public class UnitPartDataModel
{
    private int id;
    private string name;
    private UnitPartType partType;
    private UnitType unitType;
    private UnitPartAvailabilityState availablility;

    private int buildCost;
    private int weight;
    private float buildTime;
    private int respawnTime;
    private int attackSpeed;
    private int damagePerSecond;

    private int tier;
    private int uraniumCost;
    private int fuelCost;
    private int scrapCost;
    private int playerXp;
    private int enemyXp;
    private int attack;
    private int armor;
    private int speed;
    private int range;
    private int health;
    private int vision;
    private int mountCount;
    private MovementSkill movementSkill;
    /// <summary>
    /// The prefab is not part of the response mapping and is assigned later through Prefab.
    /// </summary>
    private GameObject prefab;
    private int scrapDrop;
    private int fuelDrop;
    private int uraniumDrop;

    /// <summary>
    /// Neither constructor sets this, so it starts false until assigned through Purchased.
    /// </summary>
    private bool purchased;

    /// <summary>
    /// Many neighbouring parameters are int, so a swapped argument in FromUnitPartsResponse would
    /// still compile. The call must therefore follow this parameter order exactly, which differs
    /// from the field order above.
    /// </summary>
    public UnitPartDataModel(int id, string name, UnitPartType partType, UnitType unitType, UnitPartAvailabilityState availablility, int buildCost, int weight, float buildTime, int respawnTime, int attackSpeed, int damagePerSecond, int tier, int uraniumCost, int fuelCost, int scrapCost, int playerXp, int enemyXp, int attack, int armor, int speed, int range, int health, int vision, int mountCount, MovementSkill movementSkill, int scrapDrop, int fuelDrop, int uraniumDrop)
    {
        this.id = id;
        this.name = name;
        this.partType = partType;
        this.unitType = unitType;
        this.availablility = availablility;
        this.tier = tier;
        this.uraniumCost = uraniumCost;
        this.fuelCost = fuelCost;
        this.scrapCost = scrapCost;
        this.playerXp = playerXp;
        this.enemyXp = enemyXp;
        this.attack = attack;
        this.armor = armor;
        this.speed = speed;
        this.range = range;
        this.health = health;
        this.vision = vision;
        this.mountCount = mountCount;
        this.movementSkill = movementSkill;
        this.scrapDrop = scrapDrop;
        this.fuelDrop = fuelDrop;
        this.uraniumDrop = uraniumDrop;
        this.buildCost = buildCost;
        this.weight = weight;
        // Build time is the only converted value: the incoming number is divided by 1000 as a
        // float, so 2500 becomes 2.5.
        this.buildTime = buildTime / 1000f;
        this.respawnTime = respawnTime;
        this.attackSpeed = attackSpeed;
        this.damagePerSecond = damagePerSecond;
    }

    /// <summary>
    /// This leaves every field at its default, meaning zero, null or false.
    /// </summary>
    public UnitPartDataModel() { }    

    public static UnitPartDataModel[] FromUnitPartsResponse(UnitPartResponse[] unitPartsResponse)
    {
        // The output keeps the input's length and order. An empty array gives an empty array, and
        // a null array throws when Length is read.
        UnitPartDataModel[] unitPartsResult = new UnitPartDataModel[unitPartsResponse.Length];

        for (int i = 0; i < unitPartsResult.Length; i++)
        {
            // Arguments are listed in constructor parameter order, one response field per
            // parameter.
            unitPartsResult[i] = new UnitPartDataModel(
            unitPartsResponse[i].id,
            unitPartsResponse[i].name,
            unitPartsResponse[i].partType,
            unitPartsResponse[i].unitType,
            unitPartsResponse[i].availablility,
            unitPartsResponse[i].buildCost,
            unitPartsResponse[i].weight,
            unitPartsResponse[i].buildTime,
            unitPartsResponse[i].respawnTime,
            unitPartsResponse[i].attackSpeed,
            unitPartsResponse[i].damagePerSecond,
            unitPartsResponse[i].tier, 
            unitPartsResponse[i].uraniumCost, 
            unitPartsResponse[i].fuelCost, 
            unitPartsResponse[i].scrapCost, 
            unitPartsResponse[i].playerXp, 
            unitPartsResponse[i].enemyXp, 
            unitPartsResponse[i].attack, 
            unitPartsResponse[i].armor, 
            unitPartsResponse[i].speed, 
            unitPartsResponse[i].range, 
            unitPartsResponse[i].health, 
            unitPartsResponse[i].vision,
            unitPartsResponse[i].mountCount,
            unitPartsResponse[i].movementSkill,
            unitPartsResponse[i].scrapDrop,
            unitPartsResponse[i].fuelDrop,
            unitPartsResponse[i].uraniumDrop
            );
        }

        return unitPartsResult;
    }

    public int Id => id;
    public string Name => name;

    public int Tier => tier;
    public UnitPartType PartType => partType;
    public UnitType UnitType => unitType;
    public UnitPartAvailabilityState Availablility { get => availablility; set => availablility = value; }

    public int PlayerXp => playerXp;
    public int EnemyXp => enemyXp;
    public int Attack => attack;
    public int Armor => armor;
    public int Speed => speed;
    public int Range => range;
    public int Health => health;
    public int Vision => vision;
    public int MountCount => mountCount;
    public MovementSkill MovementSkill => movementSkill;
    public int UraniumCost => uraniumCost;
    public int FuelCost => fuelCost;
    public int ScrapCost => scrapCost;
    public GameObject Prefab { get => prefab; set => prefab = value; }
    public int BuildCost => buildCost;
    public int Weight => weight;
    public float BuildTime => buildTime;
    public int RespawnTime => respawnTime;
    public int AttackSpeed => attackSpeed;
    public int DamagePerSecond => damagePerSecond;
    public int ScrapDrop => scrapDrop;
    public int FuelDrop => fuelDrop;
    public int UraniumDrop => uraniumDrop;
    public bool Purchased { get => purchased; set => purchased = value; }
}
