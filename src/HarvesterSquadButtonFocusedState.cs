/*
 * Focused state of a harvester slot. Entering focuses the harvester and makes it the dock's
 * selected squad, selecting or reselecting focuses it again, and deselecting makes it lose focus.
 */
using UnityEngine;

public class HarvesterSquadButtonFocusedState : HarvesterSquadButtonState
{
    public override void DeSelect()
    {
        button.Harvester.LoseFocus();
    }

    public override void EnterState()
    {
        FocusSquad(harvester);
        squadDock.SelectedSquad = harvester;
    }

    public override void ExitState()
    {
        
    }

    public override void ReSelect()
    {
        FocusSquad(harvester);
    }

    public override void Select()
    {
        FocusSquad(harvester);
    }

    public override void UpdateState()
    {
        
    }

    protected override void AwakeState()
    {
        
    }
}
