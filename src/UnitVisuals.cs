/*
 * Drives a unit's looks and motion: walking and shooting animations, muzzle flashes and bullets,
 * its death effect and its place within a formation. Health values and the health-changed event
 * are forwarded to the sibling Unit component found in Awake. Formation placement goes through
 * DestinationPosition, an offset turned by destinationRotation into a local position; the first
 * assignment snaps into place and later ones animate through RotateToPosition. Shooting runs two
 * coroutines, muzzle flashes and bullets, that both loop while the attacking flag is set, so
 * StopShooting ends them by clearing it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Unit))]
public class UnitVisuals : MonoBehaviour, IHealth {
    private UnitPartScriptebleObject unitPartScriptebleObject;
    private Unit unit;

    /// <summary>
    /// Subscribers attach straight to the Unit's OnChangeHealth, so this works only after Awake has
    /// found the Unit.
    /// </summary>
    public event System.Action<int> OnHealthChanged {
        add {
            this.unit.OnChangeHealth += value;
        }
        remove {
            this.unit.OnChangeHealth -= value;
        }
    }
    public ArmyStats ArmyStats { get; set; }

    public int Health {
        get {
            return unit.Health;
        }
    }

    public int MaxHealth {
        get {
            return unit.MaxHealth;
        }
    }

    [SerializeField]
    private UnitType unitName;
    [SerializeField]
    private GameObject muzzleFlashPrefab;
    [SerializeField]
    private Bullet bulletPrefab;
    [SerializeField]
    private GameObject explosion;
    [SerializeField]
    private float muzzleFlashInterval = 0.1f;
    [SerializeField]
    private float shootInterval = 0.2f;
    [SerializeField]
    private float shootIntervalOffset = 0.1f;
    [SerializeField]
    private float explosionHeight = 0;
    [SerializeField]
    private HealthBar healthBar;

    /// <summary>
    /// Starting formation facing, -30 degrees about the vertical axis, used as destinationRotation
    /// until another rotation is applied.
    /// </summary>
    private Quaternion startRotation = Quaternion.Euler(0, -30, 0);
    private Vector3 destinationPosition;
    private Quaternion destinationRotation;

    private Gun[] guns;
    private GameObject[] muzzleFlashes;
    private bool attacking;
    private Coroutine muzzleFlashCoroutine, bulletCoroutine;
    private bool walking = false;
    private Squat enemy;
    private Field enemyField;
    private Animator animator = null;

    /// <summary>
    /// True until SetStartPositions runs; while set, a position assignment snaps instead of
    /// animating.
    /// </summary>
    private bool firstPlacement = true;

    private const string walkName = "Walking";
    private const string shootName = "Shooting";
    private const string chargeName = "Charging";

    private void Awake() {
        this.animator = this.GetComponent<Animator>();
        this.unit = this.GetComponent<Unit>();
        // healthBar comes from the inspector and must be assigned, or this throws
        // NullReferenceException.
        this.healthBar.Init(this);
        attacking = false;
        this.destinationRotation = this.startRotation;
    }

    /// <summary>
    /// Replaces the Animator found in Awake; every later animation call goes to the one given here.
    /// </summary>
    public void Init(Animator animator) {
        this.animator = animator;
    }

    public UnitType UnitName {
        get {
            return unitName;
        }
    }

    public Vector3 DestinationPosition {
        get {
            return destinationPosition;
        }
        set {
            // Restarts movement only for a new value, or on first placement even if unchanged; the
            // current destinationRotation is reused, so only the position changes.
            if (destinationPosition != value || this.firstPlacement) {
                destinationPosition = value;
                StartCoroutine(RotateToPosition(destinationRotation));
            }
        }
    }

    private void OnEnable() {
        Activate();
    }

    private void OnDisable() {
        Deactivate();
    }

    public void Activate() {
        gameObject.SetActive(true);
    }

    public void Deactivate() {
        gameObject.SetActive(false);
    }

    public void StartWalking() {
        animator.SetBool(walkName, true);
        this.walking = true;
    }

    public void StopTurning(Vector3 parentForwardDirection) {
        this.transform.forward = parentForwardDirection;
    }

    public void StopWalking() {
        animator.SetBool(walkName, false);
        walking = false;
    }

    public void StartShooting(Squat enemy) {

        // Guns are gathered once, on the first attack, each with a muzzle flash parented to its
        // GunTransform so the flash follows the barrel; guns added later are not picked up.
        if (guns == null) {
            guns = GetComponentsInChildren<Gun>();
            muzzleFlashes = new GameObject[guns.Length];
            for (int i = 0; i < guns.Length; i++) {
                var gun = guns[i];
                var gunTransform = gun.GunTransform;
                muzzleFlashes[i] = Instantiate(muzzleFlashPrefab);
                muzzleFlashes[i].transform.position = gunTransform.position;
                muzzleFlashes[i].transform.rotation = gunTransform.rotation;
                muzzleFlashes[i].transform.SetParent(gunTransform);
            }
        }
        this.enemy = enemy;
        this.enemyField = enemy.CurrentField;
        transform.LookAt(enemy.transform.position);

        attacking = true;
        animator.SetBool(shootName, true);
        // Routines of an earlier attack may still be running; they make way for the new ones.
        if (muzzleFlashCoroutine != null) StopCoroutine(muzzleFlashCoroutine);
        if (bulletCoroutine != null) StopCoroutine(bulletCoroutine);
        muzzleFlashCoroutine = StartCoroutine(MuzzleFlashRoutine());

        bulletCoroutine = StartCoroutine(BulletRoutine());
    }

    public void StopShooting() {
        // Only clears the flag; the routines notice at their next loop check, and a muzzle flash
        // cycle in progress runs to its end.
        if (!attacking) return;
        attacking = false;
        enemyField = null;
        animator.SetBool(shootName, false);
    }

    IEnumerator MuzzleFlashRoutine() {
        WaitForSeconds waitForMuzzleFlash = new WaitForSeconds(muzzleFlashInterval);
        // Flashes the guns one at a time, each on for muzzleFlashInterval and then off for as
        // long; with three guns and 0.1 s a full cycle takes 0.6 s.
        while (attacking) {
            for (int j = 0; j < guns.Length; j++) {
                muzzleFlashes[j].SetActive(true);
                yield return waitForMuzzleFlash;
                muzzleFlashes[j].SetActive(false);
                yield return waitForMuzzleFlash;
            }
        }
        // Leaves every flash hidden once the attack has ended.
        for (int j = 0; j < guns.Length; j++) {
            muzzleFlashes[j].SetActive(false);
        }
    }

    IEnumerator BulletRoutine() {

        // A destroyed enemy compares equal to null, which also ends the loop.
        while (attacking && enemy != null) {

            for (int i = 0; i < guns.Length; i++) {
                
                var targetPositions = enemy.UnitPositions;

                // No targets ends only this volley; the outer loop still waits and tries again
                // after the next interval.
                if (targetPositions == null || targetPositions.Count == 0) break;

                var gun = guns[i];
                var gunTransform = gun.GunTransform;
                var bullet = Instantiate(bulletPrefab);
                // Each bullet aims at a randomly chosen position from the enemy squad's list.
                var bulletStartRotation = CalcBulletRotation(targetPositions);
                transform.LookAt(enemy.transform.position);
                if (this.enemyField != this.enemy.CurrentField) {
                    this.enemyField = enemy.CurrentField;
                }
                bullet.transform.position = gunTransform.position;
                bullet.transform.rotation = bulletStartRotation;
                bullet.Fire(gameObject);
            }
            yield return new WaitForSeconds(CalcBulletInterval());
        }
    }

    private float CalcBulletInterval() {
        // The float Random.Range includes both ends, so the defaults of 0.2 and 0.1 give a pause
        // of 0.2 to 0.3 seconds between volleys.
        float interval = Random.Range(0, shootIntervalOffset);
        return shootInterval + interval;
    }

    private Quaternion CalcBulletRotation(List<Vector3> targetPositions) {
        // The int overload excludes the upper bound, so the index is valid for the non-empty list
        // the caller checks for.
        int targetIndex = Random.Range(0, targetPositions.Count);
        var targetPos = targetPositions[targetIndex];
        // Aims from the unit's own position, not the gun's, toward the target's world position.
        var targetDir = targetPos - transform.position;
        return Quaternion.LookRotation(targetDir, Vector3.up);
    }

    public IEnumerator RotateToPositionDirect(Quaternion toRotation) {
        Vector3 turnedFormationPosition = toRotation * destinationPosition;
        turnedFormationPosition.y = transform.localPosition.y;
        if (turnedFormationPosition == transform.localPosition && toRotation == destinationRotation) {
            yield break;
        }
    }

    /// <summary>
    /// Applies a formation rotation with no animation: offset (1, 0, 0) turned 90 degrees about y
    /// becomes local (0, 0, -1), kept at the current height.
    /// </summary>
    public void RotateToPositionImmediate(Quaternion toRotation) {
        Vector3 turnedFormationPosition = toRotation * destinationPosition;
        turnedFormationPosition.y = transform.localPosition.y;
        this.destinationRotation = toRotation;
        this.transform.localPosition = turnedFormationPosition;
        transform.localRotation = toRotation;
    }

    public IEnumerator RotateToPosition(Quaternion toRotation) {

        // The first call snaps into place instead of animating, and clears firstPlacement so later
        // calls animate.
        if (this.firstPlacement) {
            SetStartPositions();
            yield break;
        }

        Vector3 turnedFormationPosition = toRotation * destinationPosition;
        turnedFormationPosition.y = transform.localPosition.y;
        // Already at the turned spot with the same rotation, so there is nothing to animate.
        if (turnedFormationPosition == transform.localPosition && toRotation == destinationRotation) {
            yield break;
        }
        destinationRotation = toRotation;

        Vector3 oldPosition = transform.localPosition;
        Quaternion oldRotation = transform.localRotation;

        // Heading the unit faces while it walks across to its new spot.
        Quaternion tempRotation = Quaternion.LookRotation(turnedFormationPosition - transform.localPosition);

        // A zero offset is the formation's centre, which the rotation leaves in place, so only the
        // facing turns.
        if (destinationPosition == Vector3.zero) {
            // t grows by deltaTime times the speed, so each turn lasts about 1 / CurrentTurnSpeed
            // seconds; ArmyStats must be set before this runs.
            for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * ArmyStats.CurrentTurnSpeed) {
                transform.localRotation = Quaternion.Lerp(oldRotation, destinationRotation, t);
                yield return null;
            }
            yield break;
        }

        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * ArmyStats.CurrentTurnSpeed) {
            transform.localRotation = Quaternion.Lerp(oldRotation, tempRotation, t);
            yield return null;
        }
        transform.localRotation = tempRotation;

        // The move lasts at most 1.25 s: CurrentSpeedSeconds 0.3 gives 0.6, which is raised to the
        // 0.8 floor.
        float formationMoveSpeed = Mathf.Max(0.8f, ArmyStats.CurrentSpeedSeconds * 2);
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * formationMoveSpeed) {
            transform.localPosition = Vector3.Lerp(oldPosition, turnedFormationPosition, t);
            yield return null;
        }

        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * ArmyStats.CurrentTurnSpeed) {
            transform.localRotation = Quaternion.Lerp(tempRotation, destinationRotation, t);
            yield return null;
        }

        // The lerp loops stop just short of t = 1, so this pins the exact final rotation.
        transform.localRotation = destinationRotation;
    }

    public void SetStartPositions() {
        this.firstPlacement = false;
        transform.localRotation = destinationRotation;
        // Unlike the animated paths, the height here comes from the turned offset itself, not from
        // the current local height.
        transform.localPosition = this.destinationRotation * destinationPosition;
    }

    public void Update() {
        // Only while walking is the unit kept on the ground each frame.
        if (this.walking) {
            this.SetUnitHeight();
        }
    }

    public void SetUnitHeight() {
        RaycastHit rayInfo = new RaycastHit();
        // Casts down from y = 15 over 30 units, so Terrain-layer ground between y = 15 and y = -15
        // is found; with no hit the height stays as it is.
        Ray ray = new Ray(new Vector3(this.transform.position.x, 15, this.transform.position.z), Vector3.down);
        int layerMask = LayerMask.GetMask("Terrain");
        if (Physics.Raycast(ray, out rayInfo, 30, layerMask)) {
            this.transform.position = new Vector3(this.transform.position.x, rayInfo.point.y, this.transform.position.z);
        }
    }

    public void Die(Transform parent) {
        // The explosion spawns under the given parent, explosionHeight above the unit; the unit
        // object is not destroyed here, only its animator gets the Die trigger.
        Instantiate(explosion, transform.position + Vector3.up * explosionHeight, Quaternion.identity, parent);
        animator.SetTrigger("Die");
    }
}
