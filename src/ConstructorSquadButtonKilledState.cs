/*
 * State for a constructor slot whose squad has died. Entering marks the button killed, and no hook
 * here transitions away, so later selections are ignored.
 */
using UnityEngine;

public class ConstructorSquadButtonKilledState : ConstructorSquadButtonState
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
