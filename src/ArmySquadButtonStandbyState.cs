/*
 * Idle state for a slot with no placed army yet. Selecting it moves to the placing state. On
 * setup, a slot with no data model deactivates its button, while one with a model turns off the
 * icon alpha and the health bar.
 */
using UnityEngine;

public class ArmySquadButtonStandbyState : ArmySquadButtonState
{
    private ArmySquadButtonPlacingState placingState;

    public override void DeSelect()
    {
    }

    public override void EnterState()
    {
    }

    public override void ExitState()
    {
    }

    public override void Select()
    {
        TransitionState(placingState);
    }

    public override void UpdateState()
    {
    }

    public override void ReSelect()
    {
    }

    protected override void AwakeState()
    {
        placingState = GetComponent<ArmySquadButtonPlacingState>();

        if (dataModel == null)
        {
            button.Deactivate();
        }
        else
        {
            button.SetIconAlpha(false);
            button.SetHealthBar(false);
        }
    }
}
