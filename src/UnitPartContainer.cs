/*
 * Assembles a unit from ten part slots and keeps its spawned model, animator and summed stats in
 * step with the parts in those slots. The init and id-based setup paths fill the slots,
 * instantiate the prefab chosen by unit type under the container's transform, and finish with
 * SetAllUnitParts. SetAllUnitParts hands every part prefab to the UnitVisualizer, recomputes stats
 * and restarts the animator one frame later. CreateUnitPartContainer stops after creating empty
 * slots and the unit object. Later single-part edits go through ChangeUnitParts, which updates one
 * slot or the side mounts, recalculates stats and rebinds the animator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clone does not copy this component; it builds a second container game object from the current
/// parts.
/// </summary>
public class UnitPartContainer : MonoBehaviour, ICloneable
{
    /// <summary>
    /// Holds the unit prefabs that CreateUnit picks from, so it must be assigned before CreateUnit
    /// runs; both init methods set it first.
    /// </summary>
    private UnitPartScriptebleObject unitPartScriptebleObject;

    private UnitPartforList engine;
    private UnitPartforList chassis;
    private UnitPartforList torso;
    private UnitPartforList arms;
    private UnitPartforList mountL2;
    private UnitPartforList mountL1;
    private UnitPartforList mountC;
    private UnitPartforList mountR1;
    private UnitPartforList mountR2;
    private UnitPartforList head;
    /// <summary>
    /// Slots in the fixed order engine, chassis, torso, mountL2, mountL1, mountC, mountR1, mountR2,
    /// head, arms. That order drives CalculateStats, UnitPartIds, ToUnitPartDataModels and
    /// GetActiveUnitPartNameByType. On the init path this array is only assigned when
    /// SetAllUnitParts runs.
    /// </summary>
    private UnitPartforList[] allUnitParts;

    /// <summary>
    /// Totals written by CalculateStats from the slot parts. HitPoints and Health also have public
    /// setters, but the next recalculation overwrites whatever was set there.
    /// </summary>
    private int hitPoints;
    private int health;
    private int attack;
    private int attackSpeed;
    private int damagePerSecond;
    private int armor;
    private int range;
    private int speed;
    private int vision;
    private int discount;
    private int unitValue;
    private int playerXP;
    private int enemyXP;
    private int blueprintID;

    private UnitType unitType;
    private bool isSquadLeader;
    private GameObject unit;
    private UnitVisualizer unitVisualizer;
    private Animator animator;
    private MovementSkill movementSkill;
    private int buildCost;
    private int weight;
    private int respawnTime;
    private int uraniumCost;
    private int fuelCost;
    private int scrapCost;
    private int scrapDrop;
    private int fuelDrop;
    private int uraniumDrop;
    private float buildTime;
    private int unlockLevel;


    public int HitPoints { get => hitPoints; set => hitPoints = value; }
    public int Attack { get => attack; }
    public int Armor { get => armor; }
    public int Range { get => range; }
    public int Speed { get => speed; }
    public int Vision { get => vision; }
    public int UnitValue { get => unitValue; }
    public int Discount { get => discount; }
    public int PlayerXP { get => playerXP; }
    public int EnemyXP { get => enemyXP; }
    /// <summary>
    /// Raised at the end of every CalculateStats call, after hitPoints has been derived.
    /// </summary>
    public event Action OnStatsCalculated;

    public UnitType UnitName { get => unitType; set => unitType = value; }

    public int[] UnitPartIds
    {
        get
        {
            // Ids come out in slot order, so an engine id, if present, is always first.
            List<int> list = new List<int>();

            for (int i = 0; i < allUnitParts.Length; i++)
            {
                // Empty slots have an Id of 0 or less and are left out, and the mount shared by the
                // side slots is listed once, so the array can be shorter than the number of slots.
                if (allUnitParts[i].UnitPart.Id > 0 && !list.Contains(allUnitParts[i].UnitPart.Id))
                    list.Add(allUnitParts[i].UnitPart.Id);
            }

            return list.ToArray();
        }
    }


    public UnitVisualizer UnitVisualizer { get => unitVisualizer; set => unitVisualizer = value; }

    public UnitPartforList GetEngine
    {
        get
        {
            return engine;
        }
    }

    /// <summary>
    /// Each SetX property stores the part in its slot, which may replace it with an empty part, and
    /// then passes the prefab to the visualizer at the matching location. The unit object must
    /// already exist. Stats are not recomputed here; ChangeUnitParts does that.
    /// </summary>
    public UnitPartDataModel SetEngine
    {
        set
        {
            engine.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.Engine);
        }
    }

    public UnitPartforList GetChassis
    {
        get
        {
            return chassis;
        }
    }

    public UnitPartDataModel SetChassis
    {
        set
        {
            chassis.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.Chassis);
        }
    }

    public UnitPartforList GetTorso
    {
        get
        {
            return torso;
        }
    }

    public UnitPartDataModel SetTorso
    {
        set
        {
            torso.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.Torso);
        }
    }

    public UnitPartforList GetArms
    {
        get
        {
            return arms;
        }
    }

    public UnitPartDataModel SetArms
    {
        set
        {
            arms.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.Arms);
        }
    }

    public UnitPartforList GetMountL2
    {
        get
        {
            return mountL2;
        }
    }

    public UnitPartDataModel SetMountL2
    {
        set
        {
            mountL2.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.MountL2);
        }
    }

    public UnitPartforList GetMountL1
    {
        get
        {
            return mountL1;
        }
    }

    public UnitPartDataModel SetMountL1
    {
        set
        {
            mountL1.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.MountL1);
        }
    }

    public UnitPartforList GetMountC
    {
        get
        {
            return mountC;
        }
    }

    public UnitPartDataModel SetMountC
    {
        set
        {
            mountC.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.MountCenter);
        }
    }

    public UnitPartforList GetMountR1
    {
        get
        {
            return mountR1;
        }
    }

    public UnitPartDataModel SetMountR1
    {
        set
        {
            mountR1.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.MountR1);
        }
    }


    public UnitPartforList MountR2
    {
        get
        {
            return mountR2;
        }
    }

    public UnitPartDataModel SetMountR2
    {
        set
        {
            mountR2.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.MountR2);
        }
    }

    public UnitPartforList GetHead
    {
        get
        {
            return head;
        }
    }

    public UnitPartDataModel SetHead
    {
        set
        {
            head.UnitPart = value;
            unitVisualizer.ChangeUnitPart(value.Prefab, UnitPartLocation.Head);
        }
    }

    /// <summary>
    /// Puts the mount on the side places the torso has room for (L1, L2, R1, R2 in that order) and
    /// empties the others.
    /// </summary>
    public void SetAllMounts(UnitPartDataModel part)
    {
        // Example: a torso with MountCount 3 puts the part in L1, L2 and R1, while R2 gets a fresh
        // empty part. The visualizer is told about all four slots.
        int mountCount = torso.UnitPart.MountCount;
        SetMountL1 = mountCount >= 1 ? part : new UnitPartDataModel();
        SetMountL2 = mountCount >= 2 ? part : new UnitPartDataModel();
        SetMountR1 = mountCount >= 3 ? part : new UnitPartDataModel();
        SetMountR2 = mountCount >= 4 ? part : new UnitPartDataModel();
    }

    public GameObject Unit
    {
        get { return unit; }
        // Replacing the unit refreshes unitVisualizer from the new object, but the cached animator
        // keeps pointing at the old one until SetAnimator runs.
        set
        {
            unit = value;
            unitVisualizer = (UnitVisualizer)unit.GetComponent(typeof(UnitVisualizer));
        }
    }

    public bool IsSquadLeader { get => isSquadLeader; set => isSquadLeader = value; }

    public UnitPartforList[] AllUnitParts { get => allUnitParts; }

	public int BlueprintID { get => blueprintID; set => blueprintID = value; }
    public int BuildCost => buildCost;
    public int Weight => weight;
    public float BuildTime => buildTime;
    public int RespawnTime => respawnTime;
    public int UraniumCost => uraniumCost;
    public int FuelCost => fuelCost;
    public int ScrapCost => scrapCost;
    public MovementSkill MovementSkill => movementSkill;
    public int ScrapDrop => scrapDrop;
    public int FuelDrop => fuelDrop;
    public int UraniumDrop => uraniumDrop;
    public int UnlockLevel { get => unlockLevel; set => unlockLevel = value; }
    public int Health { get => health; set => health = value; }
    public int AttackSpeed { get => attackSpeed; }
    public int DamagePerSecond { get => damagePerSecond; }
    /// <summary>
    /// Used by CreateUnitPartContainer and InitFromUnitPartDataModels. It leaves every slot empty
    /// and spawns the unit, but it does not call SetAllUnitParts. Stats stay zero until parts are
    /// filled in and SetAllUnitParts runs.
    /// </summary>
    private void Init(UnitType unitName)
    {
        unitPartScriptebleObject = DependenciesContainer.Instance.UnitPartScriptebleObject;
        unitType = unitName;

        // All ten slots start empty.
        var initParts = new UnitPartDataModel();

        engine = new UnitPartforList(UnitPartType.Engine, UnitPartLocation.Engine, initParts, this);
        chassis = new UnitPartforList(UnitPartType.Chassis, UnitPartLocation.Chassis, initParts, this);
        torso = new UnitPartforList(UnitPartType.Torso, UnitPartLocation.Torso, initParts, this);
        arms = new UnitPartforList(UnitPartType.Arms, UnitPartLocation.Arms, initParts, this);
        mountL2 = new UnitPartforList(UnitPartType.Mount, UnitPartLocation.MountL2, initParts, this);
        mountL1 = new UnitPartforList(UnitPartType.Mount, UnitPartLocation.MountL1, initParts, this);
        mountC = new UnitPartforList(UnitPartType.MountCenter, UnitPartLocation.MountCenter, initParts, this);
        mountR1 = new UnitPartforList(UnitPartType.Mount, UnitPartLocation.MountR1, initParts, this);
        mountR2 = new UnitPartforList(UnitPartType.Mount, UnitPartLocation.MountR2, initParts, this);
        head = new UnitPartforList(UnitPartType.Head, UnitPartLocation.Head, initParts, this);

        // Builds the array here so FromUnitPartDataModels and UnitPartIds have slots to read right
        // after Init.
        allUnitParts = new UnitPartforList[] { engine, chassis, torso, mountL2, mountL1, mountC, mountR1, mountR2, head, arms };

        // The container's own transform is the parent, so the spawned unit becomes a child placed
        // at the container's position.
        CreateUnit(transform.position, transform.rotation, transform);
    }

    /// <summary>
    /// Used by CreateUnitPartContainerWithParts. Null arguments end up as empty parts, either
    /// through the explicit check for engine or through the UnitPartforList setter for the others.
    /// </summary>
    public void init(UnitType unitName,
                     UnitPartDataModel engine,
                     UnitPartDataModel chassis,
                     UnitPartDataModel torso,
                     UnitPartDataModel arms,
                     UnitPartDataModel mountC,
                     UnitPartDataModel mountL1,
                     UnitPartDataModel mountL2,
                     UnitPartDataModel mountR1,
                     UnitPartDataModel mountR2,
                     UnitPartDataModel head)
    {
        unitPartScriptebleObject = DependenciesContainer.Instance.UnitPartScriptebleObject;
        this.unitType = unitName;
        var emptyPart = new UnitPartDataModel();

        // Only engine is defaulted here. Chassis, torso, arms and head rely on the slot setter
        // turning null into an empty part.
        engine = engine != null ? engine : emptyPart;
        this.engine = new UnitPartforList(UnitPartType.Engine, UnitPartLocation.Engine, engine, this);
        this.chassis = new UnitPartforList(UnitPartType.Chassis, UnitPartLocation.Chassis, chassis, this);
        this.torso = new UnitPartforList(UnitPartType.Torso, UnitPartLocation.Torso, torso, this);
        this.arms = new UnitPartforList(UnitPartType.Arms, UnitPartLocation.Arms, arms, this);

        // This must come after the torso slot is built, because InitializeMounts reads
        // torso.UnitPart to decide which mounts to keep.
        InitializeMounts(mountC, mountL1, mountL2, mountR1, mountR2);

        this.head = new UnitPartforList(UnitPartType.Head, UnitPartLocation.Head, head, this);

        CreateUnit(transform.position, transform.rotation, transform);
        // SetAllUnitParts needs the unit created on the line above, because it calls into
        // unitVisualizer and assigns allUnitParts.
        SetAllUnitParts();
    }

    private void InitializeMounts(UnitPartDataModel mountC, UnitPartDataModel mountL1, UnitPartDataModel mountL2, UnitPartDataModel mountR1, UnitPartDataModel mountR2)
    {
        var emptyPart = new UnitPartDataModel();

        // The centre mount is kept only for an Artillery torso. Side mounts fill L1, L2, R1, R2 in
        // that order up to MountCount. Example: a non-artillery torso with MountCount 2 keeps L1
        // and L2 and empties C, R1 and R2.
        mountC = mountC != null && torso.UnitPart.UnitType == UnitType.Artillery ? mountC : emptyPart;
        mountL1 = torso.UnitPart.MountCount >= 1 && mountL1 != null ? mountL1 : emptyPart;
        mountL2 = torso.UnitPart.MountCount >= 2 && mountL2 != null ? mountL2 : emptyPart;
        mountR1 = torso.UnitPart.MountCount >= 3 && mountR1 != null ? mountR1 : emptyPart;
        mountR2 = torso.UnitPart.MountCount >= 4 && mountR2 != null ? mountR2 : emptyPart;

        this.mountL2 = new UnitPartforList(UnitPartType.Mount, UnitPartLocation.MountL2, mountL2, this);
        this.mountL1 = new UnitPartforList(UnitPartType.Mount, UnitPartLocation.MountL1, mountL1, this);
        this.mountC = new UnitPartforList(UnitPartType.MountCenter, UnitPartLocation.MountCenter, mountC, this);
        this.mountR1 = new UnitPartforList(UnitPartType.Mount, UnitPartLocation.MountR1, mountR1, this);
        this.mountR2 = new UnitPartforList(UnitPartType.Mount, UnitPartLocation.MountR2, mountR2, this);
    }

    /// <summary>
    /// Picks the prefab by unitType, instantiates it and caches its UnitVisualizer and Animator.
    /// Harvester maps to EnhancerUnitPrefab.
    /// </summary>
    public void CreateUnit(Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject prefab;
        switch (unitType)
        {
            case UnitType.Hero:
                prefab = unitPartScriptebleObject.HeroUnitPrefab;
                break;
            case UnitType.Constructor:
                prefab = unitPartScriptebleObject.ConstructorUnitPrefab;
                break;
            case UnitType.Infantry:
                prefab = unitPartScriptebleObject.InfantryUnitPrefab;
                break;
            case UnitType.Harvester:
                prefab = unitPartScriptebleObject.EnhancerUnitPrefab;
                break;
            case UnitType.Artillery:
                prefab = unitPartScriptebleObject.ArtilleryUnitPrefab;
                break;
            case UnitType.Cavalry:
                prefab = unitPartScriptebleObject.CavalryUnitPrefab;
                break;
            default:
                // On an unknown type the method returns before instantiating, so unit,
                // unitVisualizer and animator keep their previous values.
                Debug.LogError("The provided unit name is not valid: " + unitType);
                return;
        }

        // Each call spawns a new instance; earlier instances are not destroyed here.
        unit = Instantiate(prefab, position, rotation, parent);
        unitVisualizer = (UnitVisualizer)unit.GetComponent(typeof(UnitVisualizer));
        animator = unit.GetComponent<Animator>();
    }

    public void SetAllUnitParts()
    {
        // The arguments follow the visualizer's parameter order (engine, chassis, torso, arms,
        // then mounts L2 to R2, head). This differs from the allUnitParts order.
        unitVisualizer.SetAllUnitParts(
                    engine.UnitPart.Prefab,
                    chassis.UnitPart.Prefab,
                    torso.UnitPart.Prefab,
                    arms.UnitPart.Prefab,
                    mountL2.UnitPart.Prefab,
                    mountL1.UnitPart.Prefab,
                    mountC.UnitPart.Prefab,
                    mountR1.UnitPart.Prefab,
                    mountR2.UnitPart.Prefab,
                    head.UnitPart.Prefab);

        // Rebuilt after the visualizer call so CalculateStats below sums the slot objects
        // currently in use.
        allUnitParts = new UnitPartforList[] { engine, chassis, torso, mountL2, mountL1, mountC, mountR1, mountR2, head, arms };

        CalculateStats();
        // Stats are ready immediately, while the animator is reset on the next frame.
        StartCoroutine(SetAnimator());
    }

    private IEnumerator SetAnimator()
    {
        // Waits one frame so the visualizer's part changes are in place before the Animator is
        // rebound.
        yield return null;

        animator = unit.GetComponent<Animator>();
        animator.Rebind();
        // Starts Idle at a random normalized time between 0 and 1, so units spawned together are
        // at different points of the cycle.
        animator.Play("Idle", 0, UnityEngine.Random.value);
    }

    private IEnumerator UpdateAnimator()
    {
        // Like SetAnimator, it waits a frame, but it reuses the cached animator and does not
        // restart Idle.
        yield return null;
        animator.Rebind();
    }

    public void ChangeUnitParts(UnitPartDataModel unitPart)
    {
        // The slot is chosen by the part's own PartType. Every side mount goes through
        // SetAllMounts, so side mounts cannot differ from one another. Changing the torso does not
        // re-lay out existing mounts.
        switch (unitPart.PartType)
        {
            case UnitPartType.Engine:
                SetEngine = unitPart;
                break;
            case UnitPartType.Chassis:
                SetChassis = unitPart;
                break;
            case UnitPartType.Torso:
                SetTorso = unitPart;
                break;
            case UnitPartType.Arms:
                SetArms = unitPart;
                break;
            case UnitPartType.MountCenter:
                SetMountC = unitPart;
                break;
            case UnitPartType.Mount:
                // Mount placement follows the torso currently in the torso slot, so the torso
                // should be set before the mount.
                SetAllMounts(unitPart);
                break;
            case UnitPartType.Head:
                SetHead = unitPart;
                break;
            default:
                Debug.LogError("this is not a matching type");
                break;
        }

        //calculate stats
        CalculateStats();

        //update animator
        StartCoroutine(UpdateAnimator());
    }

    public void CalculateStats()
    {
        // Resets every total so repeated calls do not accumulate.
        health = hitPoints = attack = attackSpeed = damagePerSecond = armor = range = speed = vision = discount = weight = playerXP = enemyXP = 0;
        unitValue = buildCost = respawnTime = uraniumCost = fuelCost = scrapCost = scrapDrop = fuelDrop = uraniumDrop = 0;
        buildTime = 0;

        // Movement comes only from the chassis and is not summed across parts.
        movementSkill = chassis.UnitPart.MovementSkill;

        // Most values are plain sums, so a side mount counts once per slot it fills. Example: a
        // mount with Attack 10 on a torso with MountCount 2 adds 20.
        foreach (UnitPartforList unitPartforList in allUnitParts)
        {
            //calculate stats
            health += unitPartforList.UnitPart.Health;
            attack += unitPartforList.UnitPart.Attack;
            attackSpeed += unitPartforList.UnitPart.AttackSpeed;
            damagePerSecond += unitPartforList.UnitPart.DamagePerSecond;
            armor += unitPartforList.UnitPart.Armor;
            // Range is the smallest nonzero range of any part, and zero means none. Example: parts
            // with ranges 0, 5 and 3 give 3.
            if (unitPartforList.UnitPart.Range != 0)
            {
                if (Range == 0 || Range > unitPartforList.UnitPart.Range)
                    range = unitPartforList.UnitPart.Range;
            }
            speed += unitPartforList.UnitPart.Speed;
            // Vision is the largest part value. It starts at 0, so negative values never lower it.
            if (Vision < unitPartforList.UnitPart.Vision)
                vision = unitPartforList.UnitPart.Vision;
            playerXP += unitPartforList.UnitPart.PlayerXp;
            enemyXP += unitPartforList.UnitPart.EnemyXp;

            buildCost += unitPartforList.UnitPart.BuildCost;
            weight += unitPartforList.UnitPart.Weight;
            buildTime += unitPartforList.UnitPart.BuildTime;
            respawnTime += unitPartforList.UnitPart.RespawnTime;
            uraniumCost += unitPartforList.UnitPart.UraniumCost;
            fuelCost += unitPartforList.UnitPart.FuelCost;
            scrapCost += unitPartforList.UnitPart.ScrapCost;
            scrapDrop += unitPartforList.UnitPart.ScrapDrop;
            fuelDrop += unitPartforList.UnitPart.FuelDrop;
            uraniumDrop += unitPartforList.UnitPart.UraniumDrop;
        }
        // hitPoints is derived only here, as summed health plus summed armor. Example: health 100
        // and armor 20 give 120.
        hitPoints = health + armor;
        if (OnStatsCalculated != null)
            OnStatsCalculated();
    }

    /// <summary>
    /// Create UnitPartContainer from IDs of UnitPartDataModels.
    /// </summary>
    /// <param name="unitPartsIds">UnitPartData Indexes of a blueprint.</param>
    public void FromUnitPartDataModels(int[] unitPartsIds)
    {
        // The array is indexed by the integer value of PartType, so it has one entry per enum
        // name.
        UnitPartDataModel[] dataModels = new UnitPartDataModel[Enum.GetNames(typeof(UnitPartType)).Length];

        // Ids that GetById cannot resolve (null result) are skipped silently, and their slots fall
        // back to empty parts.
        for (int i = 0; i < unitPartsIds.Length; i++)
        {
            var dataModel = DependenciesContainer.Instance.UnitPartsInterpeter.GetById(unitPartsIds[i]);

            if (dataModel != null)
            {
                int dataModelIndex = (int)dataModel.PartType;

                // Two ids of the same PartType abort the whole load before any slot is changed.
                // The container keeps its previous parts and SetAllUnitParts is not called.
                if (dataModels[dataModelIndex] != null)
                {
                    Debug.LogError("Two Unit Parts with the same type/index fount");
                    return;
                }
                dataModels[dataModelIndex] = dataModel;
            }
        }

        UnitPartDataModel emptyPart = new UnitPartDataModel();

        // Null entries become empty parts, either here or through the slot setter for chassis,
        // torso, head and arms.
        engine.UnitPart = dataModels[(int)UnitPartType.Engine] != null ? dataModels[(int)UnitPartType.Engine] : emptyPart;
        chassis.UnitPart = dataModels[(int)UnitPartType.Chassis];
        torso.UnitPart = dataModels[(int)UnitPartType.Torso];
        // The single mount entry goes to all four side slots without checking the torso's
        // MountCount. The centre mount likewise skips the Artillery check that InitializeMounts
        // applies.
        mountL2.UnitPart = dataModels[(int)UnitPartType.Mount] != null ? dataModels[(int)UnitPartType.Mount] : emptyPart;
        mountL1.UnitPart = dataModels[(int)UnitPartType.Mount] != null ? dataModels[(int)UnitPartType.Mount] : emptyPart;
        mountC.UnitPart = dataModels[(int)UnitPartType.MountCenter] != null ? dataModels[(int)UnitPartType.MountCenter] : emptyPart;
        mountR1.UnitPart = dataModels[(int)UnitPartType.Mount] != null ? dataModels[(int)UnitPartType.Mount] : emptyPart;
        mountR2.UnitPart = dataModels[(int)UnitPartType.Mount] != null ? dataModels[(int)UnitPartType.Mount] : emptyPart;
        head.UnitPart = dataModels[(int)UnitPartType.Head];
        arms.UnitPart = dataModels[(int)UnitPartType.Arms];

        SetAllUnitParts();
    }

    public void InitFromUnitPartDataModels(int[] unitPartsIds, UnitType unitType, int blueprintID)
    {
        // blueprintID is set before Init. Init creates the empty slots and the unit object that
        // FromUnitPartDataModels then fills.
        this.blueprintID = blueprintID;
        Init(unitType);
        FromUnitPartDataModels(unitPartsIds);
    }

    /// <summary>
    /// Create UnitPartDataModels from the unit's UnitPartContaoner
    /// </summary>
    public UnitPartDataModel[] ToUnitPartDataModels()
    {
        // Always one entry per slot in allUnitParts order, including empty parts and repeated side
        // mounts. UnitPartIds, by contrast, drops both.
        UnitPartDataModel[] dataModels = new UnitPartDataModel[allUnitParts.Length];

        for (int i = 0; i < dataModels.Length; i++)
        {
            dataModels[i] = allUnitParts[i].UnitPart;
        }

        return dataModels;
    }

    public object Clone()
    {

        // The copy is created under this container's parent and placed at the parent's position.
        // Its parts pass through init, so the mount rules of InitializeMounts apply again.
        return CreateUnitPartContainerWithParts(
                            transform.parent,
                            unitType,
                            engine.UnitPart,
                            chassis.UnitPart,
                            torso.UnitPart,
                            arms.UnitPart,
                            mountC.UnitPart,
                            mountL1.UnitPart,
                            mountL2.UnitPart,
                            mountR1.UnitPart,
                            mountR2.UnitPart,
                            head.UnitPart);
    }

    /// <summary>
    /// Produces a container with empty slots and a spawned unit but no stats; callers fill parts
    /// afterwards.
    /// </summary>
    public static UnitPartContainer CreateUnitPartContainer(Transform transform, UnitType unitName)
    {
        GameObject instance = new GameObject();

        // przypisanie transformów mateczki do dziecka

        instance.transform.parent = transform;
        // Copies world position, rotation and localScale from the given transform to the new
        // child.
        instance.transform.position = transform.position;
        instance.transform.rotation = transform.rotation;
        instance.transform.localScale = transform.localScale;

        //naming obiektu

        instance.name = "Unit Part Container " + unitName;

        //dodanie komponentu

        UnitPartContainer unitPartContainer = instance.AddComponent<UnitPartContainer>();

        // AddComponent runs first so that Init can use the new object's transform as the unit's
        // parent.
        unitPartContainer.Init(unitName);

        return unitPartContainer;
    }

    public static UnitPartContainer CreateUnitPartContainerWithParts(
                                        Transform transform,
                                        UnitType unitName,
                                        UnitPartDataModel engine,
                                        UnitPartDataModel chassis,
                                        UnitPartDataModel torso,
                                        UnitPartDataModel arms,
                                        UnitPartDataModel mountC,
                                        UnitPartDataModel mountL1,
                                        UnitPartDataModel mountL2,
                                        UnitPartDataModel mountR1,
                                        UnitPartDataModel mountR2,
                                        UnitPartDataModel head)
    {
        GameObject instance = new GameObject();

        // przypisanie transformów mateczki do dziecka

        instance.transform.parent = transform;
        instance.transform.position = transform.position;
        instance.transform.rotation = transform.rotation;
        instance.transform.localScale = transform.localScale;

        //naming obiektu

        instance.name = "Unit Part Container " + unitName;

        //dodanie komponentu

        UnitPartContainer unitPartContainer = instance.AddComponent<UnitPartContainer>();

        // The parts are handed over directly, and init places them, applies the mount rules and
        // calls SetAllUnitParts.
        unitPartContainer.init(unitName, engine, chassis, torso, arms, mountC, mountL1, mountL2, mountR1, mountR2, head);

        return unitPartContainer;
    }

    public string GetActiveUnitPartNameByType(UnitPartType type)
    {
        // Returns the first slot with that type in allUnitParts order. For Mount this is mountL2.
        // If no slot matches, it returns an empty string.
        foreach (UnitPartforList unitPartForList in allUnitParts)
        {
            if (unitPartForList.Type == type)
                return unitPartForList.UnitPart.Name;
        }

        return string.Empty;
    }
}

/// <summary>
/// One slot of a UnitPartContainer: a fixed part type and location plus the part currently held,
/// which the setter keeps non-null after construction.
/// </summary>
public class UnitPartforList
{
    private UnitPartType type;
    private UnitPartLocation unitPartLocation;
    private UnitPartDataModel unitPart;

    /// <summary>
    /// The slot does not keep the container reference it receives.
    /// </summary>
    public UnitPartforList(UnitPartType _type, UnitPartLocation _unitPartLocation, UnitPartDataModel _unitPart, UnitPartContainer _parent)
    {
        type = _type;
        unitPartLocation = _unitPartLocation;
        UnitPart = _unitPart;
    }

    public UnitPartType Type { get => type; }
    public UnitPartLocation UnitPartLocation { get => unitPartLocation; }
    public UnitPartDataModel UnitPart
    {
        get { return unitPart; }
        set
        {
            // A null part or one whose PartType differs from the slot's type is replaced by a new
            // empty part. Slots therefore never hold a part of the wrong type.
            if (value != null && value.PartType == type)
            {

                unitPart = value;
            }
            else
            {

                unitPart = new UnitPartDataModel();
            }
        }
    }
}
