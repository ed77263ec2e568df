/*
 * Shows and fights as a single hero. Create builds it from a faction model and unit part stats,
 * with health held in its HeroUnitController. ChangeHealth sets that health outright, clamps it at
 * zero, tells listeners and kills the hero at zero, and GetHit feeds it the reduced value.
 * StartShooting faces the enemy and runs two coroutines, one blinking the muzzle flash and one
 * firing bullets at random points of the enemy, and both end once StopShooting clears attacking.
 * Walking and shooting animations are toggled through animator booleans keyed by the shared
 * parameter hashes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class HeroUnit : MonoBehaviour, IUnit, IHealth
{
    [SerializeField] private HealthBar healthBar;
    [SerializeField] private GameObject muzzleFlashPrefab;
    [SerializeField] private Bullet bulletPrefab;
    [SerializeField] private GameObject Explosion;
    [SerializeField] private float explosionHeight;
    [SerializeField] private float muzzleFlashInterval = 0.1f;
    [SerializeField] private float shootInterval = 0.2f;
    [SerializeField] private float shootIntervalOffset = 0.1f;
    [SerializeField] private HeroAnimParams animParams;

    /// <summary>
    /// Unit stats, written once by SetStats from the unit part data.
    /// </summary>
    int id;
    string name;
    UnitType unitType;
    float buildTime;
    int respawnTime;
    int attackSpeed;
    int damagePerSecond;
    int tier;
    int playerXp;
    int enemyXp;
    int attack;
    int armor;
    int speed;
    int range;
    int scrapDrop;
    int fuelDrop;
    int uraniumDrop;
    private Gun gun;
    private bool attacking;
    /// <summary>
    /// Kept so a new StartShooting can stop routines left from an earlier attack.
    /// </summary>
    private Coroutine muzzleFlashCoroutine, bulletCoroutine;
    private Field enemyField;
    private Squat enemy;
    private HeroUnitController unitController;
    private ArmyDataModel dataModel;
    private Animator animator;
    private GameObject muzzleFlash;
    private Faction faction;

    public string Name
    {
        get { return name; }
    }

    public UnitType UnitType
    {
        get { return unitType; }
    }

    public float BuildTime
    {
        get { return buildTime; }
    }

    public int RespawnTime
    {
        get { return respawnTime; }
    }

    public int AttackSpeed
    {
        get { return attackSpeed; }
    }

    public int DamagePerSecond
    {
        get { return damagePerSecond; }
    }

    public int Tier
    {
        get { return 0; }
    }

    public int PlayerXp
    {
        get { return playerXp; }
    }

    public int EnemyXp
    {
        get { return enemyXp; }
    }

    public int Armor
    {
        get { return armor; }
    }

    public int Speed
    {
        get { return speed; }
    }

    public int Range
    {
        get { return range; }
    }

    public int ScrapDrop
    {
        get { return scrapDrop; }
    }

    public int FuelDrop
    {
        get { return fuelDrop; }
    }

    public int UraniumDrop
    {
        get { return uraniumDrop; }
    }

    public Faction Faction
    {
        get { return faction; }
    }

    /// <summary>
    /// The battle id is ignored; both overloads end in the single-argument one.
    /// </summary>
    public void ChangeHealth(int value, int battleId)
    {
        ChangeHealth(value);
    }

    /// <summary>
    /// The value is the new health, not a change. Example: health 30 hit for 45 gives -15, which is
    /// stored as 0; listeners receive 0 and KillHero runs.
    /// </summary>
    public void ChangeHealth(int value)
    {
        unitController.Health = value;

        if (unitController.Health < 0)
        {
            unitController.Health = 0;
        }

        if (OnHealthChanged != null)
        {
            OnHealthChanged(unitController.Health);
        }

        if (unitController.Health == 0)
        {
            unitController.KillHero();
        }
    }

    public int Attack
    {
        get { return attack; }
    }

    public int Health
    {
        get { return unitController.Health; }
    }

    public int MaxHealth
    {
        get { return unitController.MaxHealth; }
    }

    public void GetHit(int damage, int battleId)
    {
        ChangeHealth((unitController.Health - damage), battleId);
    }

    public event Action<int> OnHealthChanged;

    private void Awake()
    {
        // Hashes must exist before any animator bool is set; the asset is shared, so every unit
        // computes the same values.
        animParams.Init();
    }

    /// <summary>
    /// Nests a faction model at the origin of a new HeroUnit. The local player's hero takes the
    /// user's faction; the other player's takes the enemy faction, falling back to the user's
    /// faction when it is None.
    /// </summary>
    public static HeroUnit Create(ArmyDataModel dataModel, HeroUnitController unitController, HeroUnit heroUnitPrefab, HeroAudioController audioController)
    {
        FactionsData factionsData = DependenciesContainer.Instance.FactionsData;
        Faction faction = DependenciesContainer.Instance.User.PlayerDataModel.faction;
        GameObject prefab;

        if (unitController.Squad.IsLocalSquat()) {
            prefab = factionsData.GetHeroPrefab(faction);
        }
        else {
            var enemyFaction = DependenciesContainerMainGame.Instance.LocalArmyStructure.EnemyFaction;
            faction = enemyFaction != Faction.None ? enemyFaction : faction;
            prefab = factionsData.GetHeroPrefab(faction);
        }

        // The faction model carries the animator and is nested at the new unit's local origin
        // below.
        GameObject singleAnimationInstance = Instantiate(prefab);
        HeroUnit instance = Instantiate(heroUnitPrefab);

        // Step and shoot calls from the model reach the audio controller passed in.
        singleAnimationInstance.GetComponent<HeroInGameAnimationAudioHandler>().SetAudioController(audioController);
        instance.unitController = unitController;
        instance.animator = singleAnimationInstance.GetComponent<Animator>();
        instance.faction = faction;
        // Runs after the controller is assigned, since the unit's Health and MaxHealth read
        // through it.
        instance.healthBar.Init(instance);

        singleAnimationInstance.transform.SetParent(instance.transform);
        singleAnimationInstance.transform.localPosition = Vector3.zero;
        instance.id = dataModel.id;
        // Stats come from the first unit part id of the army data.
        UnitPartDataModel heroData = DependenciesContainer.Instance.UnitPartsInterpeter.GetById(dataModel.unitPartIds[0]);

        if (heroData == null)
        {
            Debug.LogError("Hero datamodel not found");
        }

        instance.SetStats(heroData);

        return instance;
    }

    private void SetStats(UnitPartDataModel dataModel)
    {
        // Current and maximum health both start at the data's health value.
        unitController.Health = dataModel.Health;
        unitController.SetMaxHealth(unitController.Health);
        unitController.Vision = dataModel.Vision;
        name = dataModel.Name;
        unitType = dataModel.UnitType;
        buildTime = dataModel.BuildTime;
        respawnTime = dataModel.RespawnTime;
        attackSpeed = dataModel.AttackSpeed;
        damagePerSecond = dataModel.DamagePerSecond;
        tier = dataModel.Tier;
        playerXp = dataModel.PlayerXp;
        enemyXp = dataModel.EnemyXp;
        attack = dataModel.Attack;
        armor = dataModel.Armor;
        speed = dataModel.Speed;
        range = dataModel.Range;
        scrapDrop = dataModel.ScrapCost;
        fuelDrop = dataModel.FuelDrop;
        uraniumDrop = dataModel.UraniumDrop;
    }

    IEnumerator MuzzleFlashRoutine()
    {
        var waitForMuzzleFlash = new WaitForSeconds(muzzleFlashInterval);

        // One cycle is on for one interval and off for one, so with 0.1 seconds that is five
        // flashes a second; attacking is checked only between cycles, and the flash is left off at
        // the end.
        while (attacking)
        {
            muzzleFlash.SetActive(true);
            yield return waitForMuzzleFlash;
            muzzleFlash.SetActive(false);
            yield return waitForMuzzleFlash;
        }

        muzzleFlash.SetActive(false);
    }

    private IEnumerator BulletRoutine()
    {
        // Each pass waits, fires one bullet and waits again, so with 0.2 seconds plus up to 0.1
        // per wait, shots come 0.4 to 0.6 seconds apart.
        while (attacking && enemy != null)
        {
            yield return new WaitForSeconds(CalcBulletInterval());
            // The enemy is checked again after the wait, since it may be gone by then.
            if (enemy == null)
            {
                break;
            }
            var targetPositions = enemy.UnitPositions;
            if (targetPositions == null || targetPositions.Count == 0 || enemy == null)
            {
                break;
            }
            var gunTransform = gun.GunTransform;
            var newBullet = Instantiate(bulletPrefab);
            // Aims at one of the enemy's unit positions, chosen at random.
            var newBulletRotation = CalcBulletRotation(targetPositions);

            // The hero turns to face the enemy again on every shot, following it as it moves.
            transform.LookAt(enemy.transform.position);

            if (enemyField != enemy.CurrentField)
            {
                enemyField = enemy.CurrentField;
            }

            newBullet.transform.position = gunTransform.position;
            newBullet.transform.rotation = newBulletRotation;
            newBullet.Fire(this.gameObject);
            yield return new WaitForSeconds(CalcBulletInterval());
        }
    }

    private float CalcBulletInterval()
    {
        // The float Range includes both ends, so with the defaults each wait is 0.2 to 0.3
        // seconds.
        var intervalOffset = UnityEngine.Random.Range(0, shootIntervalOffset);
        return shootInterval + intervalOffset;
    }

    private Quaternion CalcBulletRotation(List<Vector3> targetPositions)
    {
        // The int Range excludes its upper bound, so any index in the list can be picked.
        var targetindex = UnityEngine.Random.Range(0, targetPositions.Count);
        var targetPosition = targetPositions[targetindex];
        // The direction is taken from the unit's own position even though the bullet starts at the
        // gun.
        var shootDirection = targetPosition - this.transform.position;
        return Quaternion.LookRotation(shootDirection, Vector3.up);
    }

    public void StartWalking()
    {
        animator.SetBool(animParams.WalkHash, true);
    }

    public void StopWalking()
    {
        animator.SetBool(animParams.WalkHash, false);
    }

    public void StartShooting(Squat enemy)
    {
        // On the first attack the gun is found in the nested model, and a muzzle flash is created
        // and parented to it at its pose; later attacks reuse both.
        if (gun == null)
        {
            gun = GetComponentInChildren<Gun>();
            muzzleFlash = Instantiate(muzzleFlashPrefab);
            muzzleFlash.transform.position = gun.transform.position;
            muzzleFlash.transform.rotation = gun.transform.rotation;
            muzzleFlash.transform.SetParent(gun.transform);
        }

        this.enemy = enemy;
        // The enemy must not be null, since its field and position are read here.
        enemyField = enemy.CurrentField;
        transform.LookAt(enemy.transform.position);
        attacking = true;
        animator.SetBool(animParams.ShootHash, true);
        // Routines of an earlier attack may still be running; they make way for the new ones.
        if (muzzleFlashCoroutine != null) StopCoroutine(muzzleFlashCoroutine);
        if (bulletCoroutine != null) StopCoroutine(bulletCoroutine);
        muzzleFlashCoroutine = StartCoroutine(MuzzleFlashRoutine());
        bulletCoroutine = StartCoroutine(BulletRoutine());
    }

    public void StopShooting()
    {
        // The routines are not stopped here; each ends at its next check of attacking.
        attacking = false;
        enemyField = null;
        animator.SetBool(animParams.ShootHash, false);
    }
}
