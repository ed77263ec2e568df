/*
 * Builds the actions offered for a target field and runs the one chosen. PrepareActions fills
 * fieldActions and returns button descriptors whose ids are indexes into that list. PressButton
 * later looks the action up by that id. Because the list persists between the two calls,
 * PrepareActions must run first, and each new call replaces the previous set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FieldActionController
{
    private List<IFieldAction> fieldActions = new List<IFieldAction>();

    public List<FieldActionButton> PrepareActions(Squat currentSquat, Field targetField, FieldPath path)
    {
        int counter = 0;

        List<FieldActionButton> buttons = new List<FieldActionButton>();

        fieldActions.Clear();

        // An occupied field whose squad passes IsInSameStructure leads to attack; every other
        // field, empty or occupied, leads to move.
        if (targetField.HasSquat && targetField.Squat.IsInSameStructure(currentSquat))
        {
            FieldActionAttack fieldActionAttack = new FieldActionAttack(currentSquat, targetField, path);
            if (fieldActionAttack.CanExecute())
            {
                fieldActions.Add(fieldActionAttack);
                buttons.Add(new FieldActionButton(counter, fieldActionAttack.ButtonText));
                ++counter;
            }
        }
        else
        {
            FieldActionMove fieldActionMove = new FieldActionMove(currentSquat, path);
            if (fieldActionMove.CanExecute())
            {
                fieldActions.Add(fieldActionMove);
                buttons.Add(new FieldActionButton(counter, fieldActionMove.ButtonText));
                ++counter;
            }
        }

        // Cancel is added only after a real action, so a field with nothing executable yields an
        // empty list. Example: a possible move gives ids 0 Move and 1 Cancel.
        if (fieldActions.Count > 0)
        {
            FieldActionCancel fieldActionCancel = new FieldActionCancel();
            fieldActions.Add(fieldActionCancel);

            buttons.Add(new FieldActionButton(counter, fieldActionCancel.ButtonText));
            ++counter;
        }

        return buttons;
    }
    

    /// <summary>
    /// Returns true only when the action ran, which FieldActionsGUI uses to close the menu; a false
    /// CanExecute leaves it open.
    /// </summary>
    public bool PressButton(int buttonId)
    {
        if (fieldActions[buttonId].CanExecute())
        {
            fieldActions[buttonId].Execute();
            return true;
        }

        return false;
    }
}
