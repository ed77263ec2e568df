/*
 * Moves one hangar unit to its formation spot in local space. Setting DestinationPosition stores
 * the target and restarts the RotateToPosition coroutine. The first assignment only snaps the unit
 * into place. Later assignments walk it there in three timed phases: turn to face the target, move
 * in a straight line, then turn to the formation rotation. CreateFromDataModel builds the unit's
 * parts under a fresh object and keeps the first Animator found among them.
 */
using System.Collections;
using UnityEngine;

public partial class HangarUnit : MonoBehaviour
{
    private UnitPartContainer unitPartContainer;
    private Animator animator;
    private UnitType unitName;

    /// <summary>
    /// Walk speed in local units per second; at 25, a 50-unit move takes 2 seconds.
    /// </summary>
    private float formationMovementPerSecond = 25;
    /// <summary>
    /// Turn speed; at 360 degrees per second, a 90 degree turn takes 0.25 seconds.
    /// </summary>
    private float formatioRotationDegrePerSeconds = 360;
    /// <summary>
    /// True until the first placement, which snaps the unit into place instead of walking it.
    /// </summary>
    private bool start = true;
    /// <summary>
    /// The walk to the current destination; a new destination stops it and walks on from where
    /// the unit stands.
    /// </summary>
    private Coroutine moving;

    private const string walkName = "Walking";
    private const string shootName = "Shooting";
    private const string chargeName = "Charging";

    public bool InPosition { get; private set; } = false;

    public HangarUnit()
    {
        // Units face 180 degrees around Y by default, and the same rotation is applied to each
        // stored destination.
        destinationRotation = Quaternion.Euler(0, 180, 0);
    }

    public Vector3 DestinationPosition
    {
        get => destinationPosition;
        set
        {
            // The start flag forces the first assignment through even when the value equals the
            // current one.
            if (destinationPosition != value || start)
            {
                destinationPosition = value;
                InPosition = false;
                if (moving != null) StopCoroutine(moving);
                moving = StartCoroutine(RotateToPosition(destinationRotation));
            }
        }
    }

    public UnitType UnitName => unitName;

    public static HangarUnit CreateFromDataModel(ArmyDataModel dataModel)
    {
        HangarUnit unit = new GameObject().AddComponent<HangarUnit>();
        unit.name = "UnitHangar";
        ResetTransform.ResetScale(unit.transform);
        unit.unitName = dataModel.unitType;
        unit.unitPartContainer = global::UnitPartContainer.CreateUnitPartContainer(unit.transform, unit.unitName);
        unit.unitPartContainer.FromUnitPartDataModels(dataModel.unitPartIds);

        unit.animator = unit.GetComponentInChildren<Animator>();
        return unit;
    }

    public IEnumerator RotateToPosition(Quaternion toRotation)
    {
        if (start)
        {
            SetStartPositions();
            InPosition = true;
            yield break;
        }

        // The stored position is rotated into place: with the default 180 degree rotation, (1, 0,
        // 2) becomes (-1, 0, -2).
        Vector3 tempDestenationPosition = toRotation * destinationPosition;

        if (tempDestenationPosition == transform.localPosition)
        {
            InPosition = true;
            yield break;
        }

        destinationRotation = toRotation;

        Vector3 oldPosition = transform.localPosition;
        Quaternion oldRotation = transform.localRotation;

        Quaternion tempRotation = Quaternion.LookRotation(tempDestenationPosition - transform.localPosition);

        Quaternion newRotation = destinationRotation;

        float rotationTime1 = Quaternion.Angle(oldRotation, tempRotation) / formatioRotationDegrePerSeconds;
        float rotationTime2 = Quaternion.Angle(tempRotation, newRotation) / formatioRotationDegrePerSeconds;

        float movementTime = Vector3.Distance(transform.localPosition, tempDestenationPosition) / formationMovementPerSecond;

        float startTime = Time.time;

        animator.SetBool(walkName, true);
        // If a phase takes zero time, 0/0 gives NaN, the comparison fails and the loop is skipped.
        while ((Time.time - startTime) / rotationTime1 <= 1.0f)
        {
            transform.localRotation = Quaternion.Lerp(oldRotation, tempRotation, (Time.time - startTime) / rotationTime1);
            yield return null;
        }

        startTime = Time.time;
        // Each phase ends by snapping to its exact end value, since the last lerp frame can stop
        // short of 1.
        transform.localRotation = tempRotation;

        while ((Time.time - startTime) / movementTime <= 1.0f)
        {
            transform.localPosition = Vector3.Lerp(oldPosition, tempDestenationPosition, (Time.time - startTime) / movementTime);
            yield return null;
        }
        startTime = Time.time;
        transform.localPosition = tempDestenationPosition;

        while ((Time.time - startTime) / rotationTime2 <= 1.0f)
        {
            transform.localRotation = Quaternion.Lerp(tempRotation, newRotation, (Time.time - startTime) / rotationTime2);
            yield return null;
        }
        animator.SetBool(walkName, false);
        transform.localRotation = newRotation;

        InPosition = true;
    }

    public void SetStartPositions()
    {
        start = false;
        transform.localRotation = destinationRotation;
        transform.localPosition = destinationRotation * destinationPosition;
    }

    public Animator Animator { get => animator; set => animator = value; }
    public UnitPartContainer UnitPartContainer { get => unitPartContainer; set => unitPartContainer = value; }
}
