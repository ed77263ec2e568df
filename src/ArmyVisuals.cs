/*
 * Drives how one networked army squad looks and sounds: walking, shooting, turning and moving
 * along a curve, applied to every unit in the shared ArmyUnitController.Units list. Actions
 * started on the owning client play locally at once and are also sent as a Command. The server
 * rebroadcasts each Command as a ClientRpc, and every client except the owning squad replays it,
 * so the owner never animates twice. Attack start and stop arrive only as server RPCs. Units added
 * later are parented under unitsRoot and the formation is recomputed so every unit gets a slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// These attributes guarantee that the GetComponent calls in Awake find both components on the same
/// object.
/// </summary>
[RequireComponent(typeof(ArmyUnitController))]
[RequireComponent(typeof(Army))]

public class ArmyVisuals : NetworkBehaviour
{
    /// <summary>
    /// Parent transform for unit visuals created by AddAditionalUnit.
    /// </summary>
    [SerializeField] private GameObject unitsRoot;
    [SerializeField] private ArmyAudioController audioController;

    private GameObject currentUnitRoot;
    private ArmyUnitController unitController;
    private SquadFormation squadFormation;
    private Army army;

    void Awake()
    {
        unitController = GetComponent<ArmyUnitController>();
        army = GetComponent<Army>();
        // Each army owns its own formation helper; ApplyFormation asks it for one destination per
        // unit.
        squadFormation = new SquadFormation();
    }

    // Add additional unit from the server
    [Client]
    public void AddAditionalUnit(Unit unit)
    {
        // Without an active client the method only logs a warning and returns, so nothing is
        // spawned or added.
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void ArmyVisuals::AddAditionalUnit(Unit)' called on server");
            return;
        }

        // Unit.AddAditionalUnit builds a new unit from the server's unit; its visuals are then
        // attached to this army and take its stats.
        Unit newUnit = Unit.AddAditionalUnit(unit);

        UnitVisuals newUnitVisuals = newUnit.UnitVisuals;

        newUnitVisuals.transform.SetParent(unitsRoot.transform);
        newUnitVisuals.ArmyStats = army.ArmyStats;

        unitController.Units.Add(newUnit);

        // Runs after the Add so the slot count includes the new unit, for example growing from 4
        // to 5 destinations.
        ApplyFormation();
    }

    [ClientRpc]
    public void RpcDeactivateUnit(int unitType)
    {
        // The type goes over the network as an int and is cast back here.
        DeactivateUnit((UnitType)unitType);
    }

    private void DeactivateUnit(UnitType unitType)
    {
        // Deactivates every unit of the given type; if none match, nothing changes.
        foreach (var unit in unitController.Units)
        {
            if (unit.UnitType == unitType)
            {
                unit.UnitVisuals.Deactivate();
            }
        }
    }

    public void StartWalking()
    {
        // The caller sees the change at once; the Command then makes the other clients replay it,
        // and StartWalkingClient skips the owner.
        StartWalkingVisuals();
        CmdStartWalking();
    }

    public void StopWalking()
    {
        StopWalkingVisuals();
        CmdStopWalking();
    }

    [ClientRpc]
    public void RpcStartAttack(NetworkInstanceId enemyId)
    {
        GameObject enemyNetObj = ClientScene.FindLocalObject(enemyId);
        // The enemy may not exist on this client, in which case the attack is ignored silently.
        if (enemyNetObj == null)
        {
            return;
        }

        Squat enemySquat = enemyNetObj.GetComponent<Squat>();
        StartAttack(enemySquat);
    }

    [ClientRpc]
    public void RpcStopAttack()
    {
        StopAttack();
    }

    private void StartAttack(Squat enemy)
    {
        // The audio controller receives the current unit count before any unit starts shooting.
        audioController.ArmyStartShooting(unitController.Units.Count);

        foreach (var unit in unitController.Units)
        {
            unit.UnitVisuals.StartShooting(enemy);
        }
    }

    private void StopAttack()
    {
        audioController.ArmyStopShooting();

        foreach (var unit in unitController.Units)
        {
            unit.UnitVisuals.StopShooting();
        }
    }

    public void ApplyFormation()
    {
        // Destination i is assigned to unit i, so the order of Units decides which unit takes
        // which slot.
        var destenations = squadFormation.SetSquadUnitDestenations(unitController.Units.Count);

        for (int i = 0; i < destenations.Length; i++)
        {
            unitController.Units[i].UnitVisuals.DestinationPosition = destenations[i];
        }
    }

    public void RotateAllUnitsImmediate(Quaternion toRotation)
    {
        foreach (var unit in unitController.Units)
        {
            unit.UnitVisuals.RotateToPositionImmediate(toRotation);
        }
    }

    public IEnumerator RotateAllUnitsRoutine(Quaternion toRotation, bool sync = true)
    {
        // sync is false when this runs in reply to RpcRotateToPosition, so a client does not send
        // the rotation back to the server.
        if (sync)
        {
            CmdRotateToPosition(toRotation);
        }

        var coroutines = new List<Coroutine>();

        foreach (var unit in unitController.Units)
        {
            // All unit rotations start in the same frame and run in parallel.
            coroutines.Add(StartCoroutine(unit.UnitVisuals.RotateToPosition(toRotation)));
        }

       
        // Yielding each one in turn makes the routine finish only once the slowest unit has
        // finished rotating.
        foreach (var coroutine in coroutines)
        {
            yield return coroutine;
        }
    }

    /// <summary>
    /// Rotates and moves armyvisuals to destiantion using bezier
    /// </summary>
    /// <param name="currentSpeedSeconds">squat currentSpeedSeconds</param>
    /// <param name="sync">If equal to false – function has been running on client</param>
    public IEnumerator TurnAndWalkTo(Vector3 fromPosition, Vector3 midPosition, Vector3 toPosition, float currentSpeedSeconds, Action<Quaternion> finishedHandler = null, bool sync = true)
    {
        if (sync)
        {
            // With sync false the call came from RpcTurnAndWalkTo, so no new Command is sent.
            CmdTurnAndWalkTo(fromPosition, midPosition, toPosition, currentSpeedSeconds);
        }

        // Only the owning squad moves the army transform; other clients just turn the units.
        bool isLocal = army.IsLocalSquat();
        var fromRotation = transform.localRotation;
        // The final heading faces along the second leg, from midPosition toward toPosition.
        var toRotation = Quaternion.LookRotation(toPosition - midPosition);

        var fromPos = Vector3.Lerp(fromPosition, midPosition, 0.5f);
        fromPos = transform.localPosition;
        // The curve ends halfway along the second leg: mid (0,0,10) and to (0,0,20) give toPos
        // (0,0,15).
        var toPos = Vector3.Lerp(midPosition, toPosition, 0.5f);

        // t advances by deltaTime times the speed, so the walk lasts about 1/currentSpeedSeconds
        // seconds; a speed of 2 at 60 fps takes about 30 frames.
        for (float t = 0; t < 1f; t += Time.deltaTime * currentSpeedSeconds)
        {
            var derivative = Bezier.GetDerivative(fromPos, midPosition, toPos, t);
            // The curve's tangent at t gives the facing, so units turn while they follow the bend.
            RotateAllUnitsImmediate(Quaternion.LookRotation(derivative));
            if (isLocal)
                transform.localPosition = Bezier.GetPoint(fromPos, midPosition, toPos, t);
            yield return null;
        }


        // Snaps to the exact end point, since the last step of the loop stops short of t = 1.
        if (isLocal)
            transform.localPosition = toPos;
        RotateAllUnitsImmediate(toRotation);

        // The handler receives the same final rotation that was applied to the units.
        if (finishedHandler != null)
            finishedHandler(toRotation);
    }

    #region rotateTo
    [Command]
    public void CmdRotateToPosition(Quaternion toRotation)
    {
        RpcRotateToPosition(toRotation);
    }

    [ClientRpc]
    public void RpcRotateToPosition(Quaternion toRotation)
    {
        // The owning squad started its rotation directly, so it ignores the broadcast.
        if (army.IsLocalSquat())
        {
            return;
        }

        StartCoroutine(RotateAllUnitsRoutine(toRotation, false));
    }
    #endregion
    #region startWalking stopWalking
    [Command]
    public void CmdStartWalking()
    {
        RpcStartWalking();
    }

    [Command]
    public void CmdStopWalking()
    {
        RpcStopWalking();
    }

    [ClientRpc]
    public void RpcStartWalking()
    {
        StartWalkingClient();
    }

    [ClientRpc]
    public void RpcStopWalking()
    {
        StopWalkingClient();
    }

    [Client]
    public void StartWalkingClient()
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void ArmyVisuals::StartWalkingClient()' called on server");
            return;
        }

        // The owner already started walking in StartWalking, so the broadcast is ignored there.
        if (army.IsLocalSquat())
        {
            return;
        }
        StartWalkingVisuals();
    }

    [Client]
    public void StopWalkingClient()
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void ArmyVisuals::StopWalkingClient()' called on server");
            return;
        }

        // As in StartWalkingClient, the owner already stopped its units directly.
        if (army.IsLocalSquat())
        {
            return;
        }
        StopWalkingVisuals();
    }

    private void StartWalkingVisuals()
    {
        audioController.ArmyStartWalking();

        foreach (var unit in unitController.Units)
        {
            unit.UnitVisuals.StartWalking();
        }
    }

    private void StopWalkingVisuals()
    {
        audioController.ArmyStopWalking();

        foreach (var unit in unitController.Units)
        {
            unit.UnitVisuals.StopWalking();
        }
    }

    #endregion

    #region rotateToImmediate
    [Command]
    public void CmdRotateAllUnitsImmediate(Quaternion toRotation)
    {
        RpcRotateAllUnitsImmediate(toRotation);
    }

    [ClientRpc]
    public void RpcRotateAllUnitsImmediate(Quaternion toRotation)
    {
        // The owning squad skips the broadcast, matching the other RPCs in this class.
        if (army.IsLocalSquat())
        {
            return;
        }

        RotateAllUnitsImmediateVisuals(toRotation);
    }
    #endregion
    #region turnAndWalkTo

    [Command]
    public void CmdTurnAndWalkTo(Vector3 fromPosition, Vector3 midPosition, Vector3 toPosition, float currentSpeedSeconds)
    {
        RpcTurnAndWalkTo(fromPosition, midPosition, toPosition, currentSpeedSeconds);
    }

    [ClientRpc]
    public void RpcTurnAndWalkTo(Vector3 fromPosition, Vector3 midPosition, Vector3 toPosition, float currentSpeedSeconds)
    {
        if (army.IsLocalSquat())
        {
            return;
        }

        // Passing sync as false replays the curve without issuing another CmdTurnAndWalkTo.
        StartCoroutine(TurnAndWalkTo(fromPosition, midPosition, toPosition, currentSpeedSeconds, null, false));
    }

    #endregion


    /// <summary>
    /// Applies the same immediate rotation as RotateAllUnitsImmediate to every unit.
    /// </summary>
    private void RotateAllUnitsImmediateVisuals(Quaternion toRotation)
    {
        foreach (var unit in unitController.Units)
        {
            unit.UnitVisuals.RotateToPositionImmediate(toRotation);
        }
    }

    #region UNet
    // The host runs the RPCs in this process, so they are called directly.
    public void CallRpcStartAttack(NetworkInstanceId enemyId) { RpcStartAttack(enemyId); }

    public void CallRpcStopAttack() { RpcStopAttack(); }
    #endregion
}
