using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is our data structure to format our FieldPath into a Json-Serializable format.
/// </summary>
[Serializable]
public struct FieldPathForm
{
    [SerializeField]
    private int[] fields;
    [SerializeField]
    private int destinationActionIndex;

    /// <summary>
    /// Copies the list into an array, so later path changes leave the form untouched. fields must
    /// not be null.
    /// </summary>
    public FieldPathForm(List<int> fields, FieldPathDestinationAction destinationAction)
    {
        this.fields = fields.ToArray();
        this.destinationActionIndex = (int)destinationAction;
    }

    public int[] Fields
    {
        get { return this.fields; }
    }

    public int DestinationActionIndex
    {
        get { return this.destinationActionIndex; }
    }
}
