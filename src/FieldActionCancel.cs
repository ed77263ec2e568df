/*
 * Closing action: CanExecute is always true and Execute does nothing, so pressing it just lets the
 * menu close.
 */
using UnityEngine;

public class FieldActionCancel : IFieldAction
{
    public FieldActionCancel()
    {
    }

    public string ButtonText
    {
        get { return "Cancel"; }
    }

    public bool CanExecute()
    {
        return true;
    }

    public void Execute()
    {
    }
}
