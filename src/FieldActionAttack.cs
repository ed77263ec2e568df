/*
 * Field action that makes the current squad attack the squad on the target field; CanExecute
 * returns false, so FieldActionController never adds it to the offered actions.
 */
using UnityEngine;

public class FieldActionAttack : IFieldAction
{
    private Squat currentSquat;
    private Squat target;
    private FieldPath path;

    public FieldActionAttack(Squat currentSquat, Field targetField, FieldPath path)
    {
        this.currentSquat = currentSquat;
        this.path = path;

        // The target is read once at construction, so Execute acts on that squad even if the
        // field's occupant changes later.
        target = targetField.Squat;
    }

    public string ButtonText
    {
        get { return "Attack"; }
    }

    public bool CanExecute()
    {
        return false;
    }

    public void Execute()
    {
        currentSquat.AttackSquat(target);
    }
}
