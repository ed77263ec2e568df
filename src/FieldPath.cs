/*
 * Holds a route as an ordered list of field indices: the first entry is the source and the last is
 * the destination. It builds that list from Field lists, trims it from either end, and converts it
 * back to Field objects through a FieldGroup. It also round-trips the list through FieldPathForm
 * and through a byte array of a count followed by the ints.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

public class FieldPath : IForm
{
    private List<int> fieldIndices;

    public FieldPath()
    {
        this.fieldIndices = new List<int>();
    }
    /// <summary>
    /// Stores the caller's list itself. ChangePath and FromForm later clear and refill it in place,
    /// which also changes the caller's list.
    /// </summary>
    public FieldPath(List<int> fieldIndices)
    {
        this.fieldIndices = fieldIndices;
    }

    /// <summary>
    /// A null list gives an empty path instead of an exception.
    /// </summary>
    public FieldPath(List<Field> fields)
    {
        List<int> indices = new List<int>();
        if (fields != null)
        {
            foreach (Field f in fields)
            {
                indices.Add(f.Index);
            }
        }

        this.fieldIndices = indices;
    }

    public List<int> FieldIndices
    {
        get { return this.fieldIndices; }
    }

    /// <summary>
    /// Indexes the list directly, so reading this on an empty path throws.
    /// </summary>
    public int SourceIndex
    {
        get { return this.fieldIndices[0]; }
    }

    public int DestinationIndex
    {
        get { return this.fieldIndices[this.fieldIndices.Count - 1]; }
    }

    public int LengthFields
    {
        get { return this.fieldIndices.Count; }
    }


    public void ChangePath(List<Field> fields)
    {
        SetFieldIndices(fields);
    }

    public Field GetDestination(FieldGroup fieldGroup)
    {
        return fieldGroup.GetField(this.DestinationIndex);
    }

    /// <summary>
    /// Two entries means the source plus one neighbouring field.
    /// </summary>
    public bool ToAdjacentField
    {
        get { return this.fieldIndices.Count == 2; }
    }

    public bool ToSelf
    {
        get { return this.fieldIndices.Count == 1; }
    }

    public bool IsEmpty
    {
        get { return this.fieldIndices == null || this.fieldIndices.Count == 0; }
    }

    /// <summary>
    /// Drops lessFields entries from the end. For example, [3,7,9,12] with 1 gives [3,7,9]. The new
    /// path gets a new list, so it does not share storage with this one.
    /// </summary>
    public FieldPath ShorterPathFromEnd(int lessFields)
    {
        List<int> fieldIndices = new List<int>();
        fieldIndices.AddRange(this.fieldIndices.GetRange(0, this.fieldIndices.Count - lessFields));

        return new FieldPath(fieldIndices);
    }

    /// <summary>
    /// The result depends only on the index count: any path with more than its source entry counts
    /// as reachable.
    /// </summary>
    public bool CanReach(ArmyStateMachine army, FieldGroup fieldGroup)
    {
        return this.fieldIndices.Count > 1;
    }

    /// <summary>
    /// Keeps only the last fieldsLeft entries. For example, [3,7,9,12] with 2 gives [9,12].
    /// GetRange returns a new list.
    /// </summary>
    public FieldPath ShorterPathFromStart(int fieldsLeft)
    {
        int startPosition = this.fieldIndices.Count - fieldsLeft;
        List<int> newFieldIndices = this.fieldIndices.GetRange(startPosition, fieldsLeft);

        return new FieldPath(newFieldIndices);
    }

    public List<Field> GetFields(FieldGroup fieldGroup)
    {
        List<Field> fields = new List<Field>();

        foreach (int i in this.fieldIndices)
        {
            fields.Add(fieldGroup.GetField(i));
        }

        return fields;
    }

    public override string ToString()
    {
        string toString = string.Empty;
        toString += "FieldPath.\n";
        toString += "Number of Fields: " + this.LengthFields + "\n";

        foreach (int f in this.fieldIndices)
        {
            toString += f + " ";
        }

        return toString;
    }

    public static FieldPath CreateEmptyPath()
    {
        return new FieldPath(new List<int>());
    }

    private void SetFieldIndices(List<Field> fields)
    {
        this.fieldIndices.Clear();
        foreach (Field f in fields)
        {
            this.fieldIndices.Add(f.Index);
        }
    }

    /// <summary>
    /// The form always records FieldPathDestinationAction.NONE, so a path cannot carry another
    /// action through this conversion.
    /// </summary>
    public FieldPathForm ToForm()
    {
        return new FieldPathForm(this.fieldIndices, FieldPathDestinationAction.NONE);
    }

    public void FromForm(FieldPathForm form)
    {
        this.fieldIndices.Clear();
        int[] indices = form.Fields;

        if (form.Fields != null)
        {
            for (int i = 0; i < indices.Length; i++)
            {
                this.fieldIndices.Add(indices[i]);
            }
        }
    }

    public byte[] ToBytes()
    {
        NetworkWriter writer = new NetworkWriter();
        writer.Write(this.fieldIndices.Count);
        foreach (int i in this.fieldIndices)
        {
            writer.Write(i);
        }

        return writer.AsArray();
    }

    /// <summary>
    /// Reads a count and then that many ints, matching the ToBytes layout. It appends without
    /// clearing, so calling it on a non-empty path adds to the existing indices.
    /// </summary>
    public void FromBytes(byte[] bytes)
    {
        NetworkReader reader = new NetworkReader(bytes);
        reader.SeekZero();
        
        int amount = reader.ReadInt32();
        for (int i = 0; i < amount; i++)
        {
            this.fieldIndices.Add(reader.ReadInt32());
        }
    }


}
