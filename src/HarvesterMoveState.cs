/*
 * Drives a harvester across the field grid toward a target picked from its target type, then hands
 * it to the harvest, return-harvest or stand state. EnterState picks the target, FindPath asks the
 * field group for a path, and TraversePathRoutine walks that path one field at a time, pausing
 * while LookAt coroutines turn the body. The walking, turning and stopping flags are shared
 * between these coroutines and StopAction. A squat on the next field clears walking and starts a
 * fresh path from the current field, while a stop ends the trip in the stand state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HarvesterMoveState : HarvesterState
{
    /// <summary>
    /// Degrees per second: LookAt divides it by the turn angle, so a 45 degree turn advances t by 2
    /// per second and takes about half a second.
    /// </summary>
    private const float rotationSpeed = 90f;
    [SerializeField] private HarvesterState standState;
    [SerializeField] private HarvesterState harvestState;
    [SerializeField] private HarvesterState returnHarvestState;
    [SerializeField] private HarvesterThreadsMovement caterpillar;
    private bool walking;
    private bool turning;
    private bool stopping;
    private FieldPath currentPath;
    private List<Field> fieldsToTravel;
    /// <summary>
    /// Number of path entries the walk loop may reach; the last few are cut off so the harvester
    /// halts short of its target.
    /// </summary>
    private int pathLength;
    private int travelProgress;
    private Field currentTravelLocation;

    protected override void Init()
    {
        fieldsToTravel = new List<Field>();
    }

    public override void EnterState()
    {
        if (audioController != null)
        {
            audioController.StopAllActionsAudio();
            audioController.StartMoving();
        }

        fieldsToTravel.Clear();
        // A stop ends only the trip it was given in.
        stopping = false;

        harvester.CurrentTarget = DetermineNewTarget();

        // No target, such as when no resource pool is left, means there is nowhere to go, so the
        // harvester stands instead.
        if (harvester.CurrentTarget == null)
        {
            TransitionState(standState);
            return;
        }

        FindPath();
        TraversePath();
        caterpillar.StartMoving();
    }

    private void TraversePath()
    {
        StartCoroutine(TraversePathRoutine());
    }

    public override void UpdateState()
    {

    }

    public override void ExitState()
    {
        fieldsToTravel.Clear();
        caterpillar.StopMoving();
    }

    public override void StopAction()
    {
        StopWalking();
        stopping = true;
    }

    private void FindPath()
    {
        var startField = harvester.CurrentField;
        var targetField = harvester.CurrentTarget;
        // A field ends the search if the harvester may stop on it, if it is an occupied spawn
        // point next to the target, or if it is the target itself.
        var checkDestination = new FieldGroup.CheckDestination((checkField, endField) => {
            var isValidSpawnPointOccupied = endField.IsNeighbor(checkField) && checkField.FieldContent == FieldContent.SpawnPointOccupied;
            return checkField.IsValidHarvesterDestination || isValidSpawnPointOccupied || checkField.Index == endField.Index;
        });
        currentPath = fieldGroup.SearchPath(startField, targetField, checkDestination);
    }

    private IEnumerator TraversePathRoutine()
    {
        walking = true;
        // Fraction of the current step already covered; it starts at one frame's worth and keeps
        // its overshoot from one step to the next.
        var distance = Time.deltaTime * harvester.MoveSpeed;
        fieldsToTravel = currentPath.GetFields(fieldGroup);
        // One entry is dropped for a resource target, otherwise the constructor's FieldRadius
        // entries. Example: 8 entries and a radius of 2 give pathLength 6, so the loop visits
        // entries 1 to 5 and stops two short of the last.
        int droppedFields = harvester.CurrentTargetType == HarvesterTarget.Resources ? 1 : harvester.ArmyStructure.Constructor.FieldRadius;
        pathLength = fieldsToTravel.Count - droppedFields;
        travelProgress = 1;
        // Entry 0 serves only as the start of the first step, since each step blends from the
        // previous entry.
        for (; travelProgress < pathLength; travelProgress++)
        {
            currentTravelLocation = fieldsToTravel[travelProgress];

            if (travelProgress < pathLength)
                LookAt(travelProgress);

            while (turning)
                yield return null;

            // An occupied next field clears walking, which makes the branch below look for a new
            // path unless a stop was requested.
            if (currentTravelLocation.HasSquat)
                StopWalking();

            if (!walking)
            {
                if (stopping)
                    break;
                else
                {
                    // RecalculatePath starts a new walk from the current field, so this routine
                    // has to end here instead of continuing.
                    RecalculatePath();
                    yield break;
                }
            }

            harvester.CurrentField = fieldsToTravel[travelProgress];

            while (distance < 1)
            {
                // Linear blend: with distance 0.25 the harvester sits a quarter of the way from
                // the previous field's position to the next.
                harvester.transform.position = fieldsToTravel[travelProgress - 1].Position * (1 - distance) + currentTravelLocation.Position * distance;
                yield return null;
                distance += Time.deltaTime * harvester.MoveSpeed;
            }

            harvester.transform.position = currentTravelLocation.Position;

            // Carries leftover movement into the next step; reaching 1.1 starts the next step at
            // 0.1.
            distance -= 1;
            harvester.CurrentField = fieldsToTravel[travelProgress];
        }

        // Only a walk that was not stopped ends by turning to face the target.
        if (walking)
        {
            turning = true;
            StartCoroutine(LookAt(harvester.CurrentTarget.transform.position));
            while (turning)
                yield return null;
        }


        currentTravelLocation = null;
        fieldsToTravel.Clear();
        walking = false;

        if (stopping)
            TransitionState(standState);
        else
        {
            // Resource targets lead to harvesting; any other target type leads to unloading in the
            // return state.
            HarvesterState state = harvester.CurrentTargetType == HarvesterTarget.Resources ? harvestState : returnHarvestState;
            TransitionState(state);
        }
    }

    public void StopWalking()
    {
        walking = false;
    }

    private void RecalculatePath()
    {
        StopWalking();
        FindPath();
        TraversePath();
    }

    /// <summary>
    /// The flag is set before the coroutine starts, because a zero-angle turn finishes at once and
    /// must leave it cleared.
    /// </summary>
    private void LookAt(int index)
    {
        turning = true;
        StartCoroutine(LookAt(fieldsToTravel[index].Position));
    }

    private void FinishLookAt()
    {
        turning = false;
    }

    IEnumerator LookAt(Vector3 point)
    {
        // Uses the harvester's own height so only the rotation around the vertical axis changes.
        point.y = harvester.transform.position.y;
        var fromAngle = harvester.transform.rotation;
        var toAngle = Quaternion.LookRotation(point - harvester.transform.position);
        var angle = Quaternion.Angle(fromAngle, toAngle);

        // A zero angle would divide by zero below, so no turn is made.
        if (angle > 0)
        {
            float speed = rotationSpeed / angle;
            for (var t = Time.deltaTime * speed; t < 1f; t += Time.deltaTime * speed)
            {
                harvester.transform.rotation = Quaternion.Slerp(fromAngle, toAngle, t);
                yield return null;
            }
        }

        turning = false;
    }
}
