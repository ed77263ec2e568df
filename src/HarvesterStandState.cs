/*
 * Idle state: entering it only silences action audio, and it does nothing per frame, on exit or on
 * stop, so the harvester stays put until another state is set.
 */
using UnityEngine;

public class HarvesterStandState : HarvesterState
{
    protected override void Init()
    {
    }

    public override void EnterState()
    {
        audioController.StopAllActionsAudio();
    }

    public override void UpdateState()
    {
    }

    public override void ExitState()
    {
    }

    public override void StopAction()
    {
    }
}
