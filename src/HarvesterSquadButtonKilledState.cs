/*
 * Entered when the harvester dies. It marks the button killed, and every other hook is empty, so
 * the button no longer reacts to selection.
 */
using UnityEngine;

public class HarvesterSquadButtonKilledState : HarvesterSquadButtonState
{
    public override void DeSelect()
    {
    }

    public override void EnterState()
    {
        button.SetKilled();
    }

    public override void ExitState()
    {
    }

    public override void ReSelect()
    {
    }

    public override void Select()
    {
    }

    public override void UpdateState()
    {
    }

    protected override void AwakeState()
    {
    }
}
