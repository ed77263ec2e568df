/*
 * Moves a networked unit along a path of fields one step at a time, animating its turns and
 * position and keeping field occupancy, its squat's current field and visibility in step. The
 * public Travel overloads all lead to a private Travel, which either starts the TravelPath
 * coroutine or, while a walk is running, rebuilds the list that coroutine reads so it carries on
 * along the new route. TravelPath runs HandleBlockedPath, LookAt, MoveToField and TurnAndWalkTo in
 * turn. The walking flag is shared by all of them, and clearing it (for example through
 * StopWalking) ends the loop at its next check. When the path bends by one direction step,
 * successive bends are chained into curved moves instead of stopping at each field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(ArmyStats), typeof(Squat))]
public partial class FieldUnit : NetworkBehaviour
{
	/// <summary>
	/// Cleared when a walk starts and again right after it fires, so a handler runs at most once,
	/// on the next field the unit reaches.
	/// </summary>
	public event Action OnFieldChangedTrigger;

    public static FieldUnit unitPrefab;

    [SerializeField]
    private UnitController unitController = null;

    private FieldGroup fieldGroup;
    private Squat squat;
    /// <summary>
    /// Field being entered during a walk; set back to null when the walk ends.
    /// </summary>
    private Field currentTravelLocation;

    private float orientation;
    /// <summary>
    /// Last rotation applied by LookAt or reported back by TurnAndWalkTo; LookAt compares against
    /// it to skip small turns.
    /// </summary>
    private Quaternion lastTurnAngle;

    /// <summary>
    /// Index 0 is the field the walk starts from, and travelProgress indexes the field being
    /// entered; at the end of the walk the list is handed to ListPool.
    /// </summary>
    private List<Field> pathToTravel;

    private ArmyStats armyStats;

    private bool walking;

    private int pathLength;
    private int travelProgress;
    private float travelWaitTimer;

    public bool Walking { get { return walking; } }
    public Field CurrentTravelLocation { get { return currentTravelLocation; } }
    /// <summary>
    /// The squat's CurrentField is the single place the unit's field is stored; this property only
    /// forwards to it.
    /// </summary>
    public Field Location { get { return squat.CurrentField; } set { squat.CurrentField = value; } }
    public float Orientation
    {
        get
        {
            return orientation;
        }
        set
        {
            orientation = value;
            transform.localRotation = Quaternion.Euler(0, value, 0);
        }
    }

    void Awake()
    {
        fieldGroup = DependenciesContainerMainGame.Instance.FieldGroup;
        squat = GetComponent<Squat>();
        armyStats = GetComponent<ArmyStats>();
        walking = false;
    }

    /// <summary>
    /// Snaps the transform onto the field centre, for use after Location has been set without any
    /// movement.
    /// </summary>
    public void ValidateLocation()
    {
        transform.localPosition = Location.Position;
    }

    /// <summary>
    /// Releases the unit's vision and its hold on the field before destroying it; if it has no
    /// location, it is only destroyed.
    /// </summary>
    public void Die()
    {
        if (Location)
        {
            fieldGroup.DecreaseVisibility(Location, armyStats.Vision, true);
            Location.RemoveSquat();
        }
        Destroy(gameObject);
    }

    public void Save(FieldUnitData dataObject)
    {
        dataObject.Coordinates = Location.Coordinates;
        dataObject.Orientation = orientation;
    }

    /// <summary>
    /// Writes coordinates first and then orientation, so a reader must take them in the same order.
    /// </summary>
    public void Save(BinaryWriter writer)
    {
        Location.Coordinates.Save(writer);
        writer.Write(orientation);
    }

    private void Travel(List<Field> path, Action reachFieldAction, Action finishAction)
    {
        // it is not disturbing actions when walking after path recalculated
        if (walking)
        {
            // Keeps the field last left as the new index 0 and sets travelProgress to 1, so the
            // running coroutine's next step goes from that field to the first field of the new
            // path; this call's callbacks are ignored because the running coroutine keeps its own.
            pathToTravel = new List<Field>() { pathToTravel[travelProgress - 1] };
            pathToTravel.AddRange(path);
            travelProgress = 1;
            pathLength = pathToTravel.Count;

            Color searchColor = DependenciesContainerMainGame.Instance.FieldActionsGUI.BetweenSearchColor;
            // Index 0 is not highlighted; for a rebuilt list of 3 fields, index 1 gets the between
            // colour and index 2 the end colour.
            for (int i = 1; i < pathToTravel.Count - 1; i++)
            {
                pathToTravel[i].EnableHighlight(searchColor);
            }
            pathToTravel[pathToTravel.Count - 1].EnableHighlight(DependenciesContainerMainGame.Instance.FieldActionsGUI.EndSearchColor);
        }
        // starts new walking
        else
        {
            pathToTravel = path;
            // Stops any coroutines still running, such as a rotation from an earlier walk, before
            // the new walk takes over.
            StopAllCoroutines();
            StartCoroutine(TravelPath(reachFieldAction, finishAction));
        }
    }

    public void Travel(FieldPath path, Action reachFieldAction, Action finishAction)
    {
        Travel(path.GetFields(fieldGroup), reachFieldAction, finishAction);
    }

    /// <summary>
    /// The empty lambdas let TravelPath call both callbacks without checking for null.
    /// </summary>
    public void Travel(List<Field> path)
    {
        Travel(path, () => { }, () => { });
    }

    public void Travel(FieldPath path)
    {
        Travel(path, () => { }, () => { });
    }

    /// <summary>
    /// Only clears the flag; TravelPath notices at its next check and finishes normally, still
    /// snapping the position and calling finishAction.
    /// </summary>
    public void StopWalking()
    {
        walking = false;
    }

    private IEnumerator TravelPath(Action reachFieldAction, Action finishAction)
    {
        walking = true;
        unitController.StartWalking();
        OnFieldChangedTrigger = null;

        pathLength = pathToTravel.Count;

        FieldDirection? prevDirection = null;
        FieldDirection? nextDirection = null;

        int dirLength = Enum.GetValues(typeof(FieldDirection)).Length;

        // Movement starts at index 1 because index 0 is the field the unit is already on.
        travelProgress = 1;

        while (travelProgress < pathLength)
        {
            currentTravelLocation = pathToTravel[travelProgress];

            // pause if army on currentTravelLocation
            yield return StartCoroutine(HandleBlockedPath());

            if (!walking)
                break;

            yield return StartCoroutine(LookAt(currentTravelLocation.Position));

            // Checked again after turning, because another squat may have entered the field while
            // the rotation ran.
            if (CurrentTravelLocation.HasSquat && CurrentTravelLocation.Squat != squat)
                StopWalking();

            if (!walking)
                break;

            // prevDirection is the direction of the step into the current field; nextDirection is
            // the direction of the following step, or null on the last step.
            prevDirection = pathToTravel[travelProgress - 1].GetDirection(currentTravelLocation);
            nextDirection = travelProgress + 1 < pathToTravel.Count
                ? currentTravelLocation.GetDirection(pathToTravel[travelProgress + 1])
                : (FieldDirection?)null;

            Field fromField = pathToTravel[travelProgress - 1];
            bool halfMove = false;

            // A half turn means the next direction is one step around from the previous one,
            // either Next or Previous; a straight step or a sharper bend is not a half turn.
            bool halfTurn = nextDirection.HasValue && (nextDirection.Value.Next() == prevDirection || nextDirection.Value.Previous() == prevDirection);

            // Keeps chaining bends while the following field holds no other squat and each step
            // bends by only one direction step.
            while (nextDirection.HasValue
                && !(pathToTravel[travelProgress + 1].HasSquat && pathToTravel[travelProgress + 1].Squat != squat)
                && halfTurn)
            {
                // parking to zero cell
                squat.CurrentField = currentTravelLocation;

                fromField = pathToTravel[travelProgress - 1];
                fromField.IsOccupiedForWalking = true;

                // move to center
                if (!halfMove)
                    yield return StartCoroutine(MoveToField(fromField, currentTravelLocation, 0, 0.5f));

                halfMove = true;
                currentTravelLocation.IsOccupiedForWalking = true;

                nextDirection = travelProgress + 1 >= pathToTravel.Count
                    ? (FieldDirection?)null
                    : currentTravelLocation.GetDirection(pathToTravel[travelProgress + 1]);

                halfTurn = nextDirection.HasValue && (nextDirection.Value.Next() == prevDirection || nextDirection.Value.Previous() == prevDirection);

                // Leaving here puts the unit midway into currentTravelLocation, so only the second
                // half of the move remains, done after the loop.
                if (!halfTurn || (pathToTravel[travelProgress + 1].HasSquat && pathToTravel[travelProgress + 1].Squat != squat))
                    break;

                fromField.IsOccupiedForWalking = false;

                fromField = pathToTravel[travelProgress];
                pathToTravel[travelProgress + 1].IsOccupiedForWalking = true;

                // Moves ahead one field: the next field is reserved and becomes both the squat's
                // field and the move target before the curved walk is animated.
                currentTravelLocation = pathToTravel[travelProgress + 1];

                squat.CurrentField = currentTravelLocation;

                travelProgress++;
                yield return StartCoroutine(TurnAndWalkTo(pathToTravel[travelProgress - 1], fromField, currentTravelLocation));

                if (squat.ArmyStructure.IsCurrentSquat(squat))
                    fromField.DisableHighlight();

                fromField.IsOccupiedForWalking = false;

                prevDirection = fromField.GetDirection(currentTravelLocation);
                nextDirection = travelProgress + 1 >= pathToTravel.Count
                    ? (FieldDirection?)null
                    : currentTravelLocation.GetDirection(pathToTravel[travelProgress + 1]);

                halfTurn = nextDirection.HasValue && (nextDirection.Value.Next() == prevDirection || nextDirection.Value.Previous() == prevDirection);
            }

            // Fields passed through bends skip reachFieldAction and the edge visibility refresh;
            // these run only after a straight move.
            if (halfMove)
            {
                yield return StartCoroutine(MoveToField(fromField, currentTravelLocation, 0.5f, 1f));
            }
            else
            {
                // Checked again just before moving, because the turn in LookAt may have taken
                // several frames.
                yield return StartCoroutine(HandleBlockedPath());

                if (!walking)
                    break;

                yield return StartCoroutine(MoveToField(pathToTravel[travelProgress - 1], currentTravelLocation, 0, 1));

                if (squat.ArmyStructure.IsCurrentSquat(squat))
                    fromField.DisableHighlight();

                // Refreshes the ring just outside the vision range around the field just left,
                // covering distances vision+1 to vision+2.
                List<Field> reachedEdgeFields = GetOuterEdge(pathToTravel[travelProgress - 1].Index, armyStats.Vision, 2);
                foreach (Field field in reachedEdgeFields)
                {
                    field.RefreshVisibility();
                }

                reachFieldAction();
            }

            // Location is committed only after the movement animation ends, and then the one-shot
            // handler fires.
            Location = currentTravelLocation;
            if (OnFieldChangedTrigger != null)
            {
                OnFieldChangedTrigger();
                OnFieldChangedTrigger = null;
            }

            if (squat.ArmyStructure.IsCurrentSquat(squat))
                Location.DisableHighlight();

            travelProgress++;
        }

        currentTravelLocation = null;

        // calculate changes field visibility info for hide opponents
        List<Field> edgedFields = GetOuterEdge(Location.Index, armyStats.Vision, 2);
        foreach (Field field in edgedFields)
        {
            field.RefreshVisibility();
        }
        ListPool<Field>.Add(edgedFields);

        // The last interpolated position used a t still below 1, so the unit is snapped exactly
        // onto the final field centre.
        transform.localPosition = Location.Position;

        // The list passed to Travel goes back to the pool here, so callers must not keep using it
        // after a walk.
        ListPool<Field>.Add(pathToTravel);
        pathToTravel = null;

        unitController.StopWalking();

        // walking is reset before finishAction so a Travel call from it starts a new walk.
        walking = false;
        finishAction();
        // Runs after finishAction, so finishAction can still see the squat's path.
        squat.ClearPath();

        yield return null;
    }

    private void DecreaseVisibility(int fieldIndex, int vision)
    {
        if (!isLocalPlayer)
            return;

        Field field = fieldGroup.GetField(fieldIndex);
        fieldGroup.DecreaseVisibility(field, vision, true);
    }

    private void IncreaseVisibility(int fieldIndex, int vision)
    {
        if (!isLocalPlayer)
            return;

        Field field = fieldGroup.GetField(fieldIndex);
        fieldGroup.IncreaseVisibility(field, vision, true);
    }

    /// <summary>
    /// Collects the fields from range+1 to range+size steps away by walking six wedges: E, E.Next2
    /// and E.Previous2, each on both its left and right side. For example, with range 3 and size 2
    /// it returns the fields 4 and 5 steps out.
    /// </summary>
    private List<Field> GetOuterEdge(int fieldIndex, int range, int size)
    {
        Field fromField = fieldGroup.GetField(fieldIndex);

        // get circle edge
        List<Field> edgeFields = new List<Field>();
        GetNeighboursWithinRange(ref edgeFields, fromField, range, size, 0, FieldDirection.E, false, true);
        GetNeighboursWithinRange(ref edgeFields, fromField, range, size, 0, FieldDirection.E, true, true);
        GetNeighboursWithinRange(ref edgeFields, fromField, range, size, 0, FieldDirection.E.Next2(), false, true);
        GetNeighboursWithinRange(ref edgeFields, fromField, range, size, 0, FieldDirection.E.Next2(), true, true);
        GetNeighboursWithinRange(ref edgeFields, fromField, range, size, 0, FieldDirection.E.Previous2(), false, true);
        GetNeighboursWithinRange(ref edgeFields, fromField, range, size, 0, FieldDirection.E.Previous2(), true, true);

        return edgeFields;
    }

    // findes set of fields within circle radius
    // onlyEdge optional returns only fields equal to range distance (edged circle)
    private void GetNeighboursWithinRange(ref List<Field> edgeFields, Field fromField, int range, int size, int distance, FieldDirection direction, bool leftSide, bool onlyEdge = false)
    {
        if (distance < range + size)
        {
            Field nextField = fromField.GetNeighbor(leftSide ? direction.Previous() : direction.Next());
            if (nextField != null)
            {
                GetNeighboursWithinRange(ref edgeFields, nextField, range, size, distance + 1, direction, leftSide, onlyEdge);
            }

            nextField = fromField.GetNeighbor(direction);
            if (nextField != null)
            {
                GetNeighboursWithinRange(ref edgeFields, nextField, range, size, distance + 1, direction, leftSide, onlyEdge);
            }
        }

        if (!onlyEdge || (onlyEdge && distance > range))
        {
            if (!edgeFields.Contains(fromField))
            {
                edgeFields.Add(fromField);
            }
        }
    }

    /// <summary>
    /// A field that is only reserved for walking causes no wait. A field with a squat is waited on
    /// for up to TravelWaitTime, and if the squat is still there afterwards, the walk stops.
    /// </summary>
    private IEnumerator HandleBlockedPath()
    {
        if (CurrentTravelLocation.HasSquat || CurrentTravelLocation.IsOccupiedForWalking)
        {
            travelWaitTimer = 0;
            while (travelWaitTimer < DependenciesContainerMainGame.Instance.WorldData.TravelWaitTime && CurrentTravelLocation.HasSquat)
            {
                travelWaitTimer += Time.deltaTime;
                yield return null;
            }
            if (CurrentTravelLocation.HasSquat)
            {
                StopWalking();
            }
        }
    }

    private IEnumerator TurnAndWalkTo(Field fromField, Field midField, Field toField)
    {
        // The callback stores the final rotation in lastTurnAngle, so the next LookAt compares
        // against the direction the unit actually faces.
        yield return StartCoroutine(unitController.TurnAndWalkTo(fromField.Position, midField.Position, toField.Position, armyStats.CurrentSpeedSeconds, toRotation => lastTurnAngle = toRotation, true));
    }

    private IEnumerator LookAt(Vector3 point)
    {
        // Flattening y keeps the rotation horizontal; a turn of 10 degrees or less is skipped.
        point.y = transform.localPosition.y;
        var toRotation = Quaternion.LookRotation(point - transform.localPosition);
        if (Quaternion.Angle(toRotation, lastTurnAngle) > 10)
        {
            yield return StartCoroutine(unitController.RotateAllUnitsRoutine(toRotation, true));
            lastTurnAngle = toRotation;
        }
    }

    /// <summary>
    /// Reserves fromField and moves the squat to toField at the start, then interpolates between
    /// the field centres from startT to endT. The speed factor is 1/(0.01 × TerrainWeight): it uses
    /// the weight of the field just left until t passes 0.5, then the weight of
    /// currentTravelLocation. For example, weight 100 gives 1 and weight 200 gives 0.5, which
    /// halves the advance of t each frame.
    /// </summary>
    private IEnumerator MoveToField(Field fromField, Field toField, float startT = 0, float endT = 1)
    {
        fromField.IsOccupiedForWalking = true;

        squat.CurrentField = toField;

        bool longField = true;
        float speed = 1 / (0.01f * pathToTravel[travelProgress - 1].TerrainWeight);

        float t = startT;
        while (t < endT)
        {
            if (longField)
            {
                if (t > 0.5f)
                {
                    speed = 1 / (0.01f * currentTravelLocation.TerrainWeight);
                    longField = false;
                }
            }

            transform.localPosition = fromField.Position * (1 - t) + toField.Position * t;
            yield return null;

            t += Time.deltaTime * armyStats.CurrentSpeedSeconds * speed;
        }

        fromField.IsOccupiedForWalking = false;
    }

    private void UNetVersion()
    {
    }

    /// <summary>
    /// Returning false writes nothing, so this component never sends data through the networking
    /// layer's serialisation.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
