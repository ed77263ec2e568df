/*
 * Field action that moves the current squad along a given path, offered only when the squad
 * reports it can follow that path.
 */
using UnityEngine;

public class FieldActionMove : IFieldAction
{
    private Squat currentSquat;
    private FieldPath path;

    public FieldActionMove(Squat currentSquat, FieldPath path)
    {
        this.currentSquat = currentSquat;
        this.path = path;
    }

    public string ButtonText
    {
        get { return "Move"; }
    }

    public bool CanExecute()
    {
        return currentSquat.CanMove(path);
    }

    public void Execute()
    {
        currentSquat.Move(path);
    }
}
