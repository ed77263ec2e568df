/*
 * A bucket priority queue for fields. The list slot at each priority heads a singly linked chain
 * through Field.NextWithSamePriority, so a field can sit in only one chain at a time. Priorities
 * come from traversalData at the field's index and must be non-negative, because they are used as
 * list positions.
 */
using System;
using System.Collections.Generic;

public class FieldPriorityQueue
{
    private int count;
    /// <summary>
    /// The lowest slot that might be non-empty. Enqueue lowers it and Dequeue raises it past empty
    /// slots.
    /// </summary>
    private int minimum;
    private List<Field> list = new List<Field>();

    public FieldPriorityQueue()
    {
        this.minimum = int.MaxValue;
    }

    public int Count
    {
        get { return this.count; }
    }

    /// <summary>
    /// Grows the list with nulls until the priority slot exists; for example, priority 3 on a list
    /// of one slot adds three nulls. The field is then pushed onto the front of its chain, so
    /// fields with equal priority leave in last-in, first-out order.
    /// </summary>
    public void Enqueue(Field field, ref FieldTraversalData[] traversalData)
    {
        this.count++;
        int priority = traversalData[field.Index].SearchPriority;

        if (priority < this.minimum)
        {
            this.minimum = priority;
        }

        while (priority >= this.list.Count)
        {
            this.list.Add(null);
        }

        field.NextWithSamePriority = this.list[priority];
        this.list[priority] = field;
    }

    /// <summary>
    /// Scans upward from minimum to the first non-empty slot and pops the front of that chain. It
    /// returns null if every slot from minimum to the end is empty.
    /// </summary>
    public Field Dequeue()
    {
        this.count--;

        while (this.minimum < this.list.Count)
        {
            Field field = this.list[this.minimum];
            if (field != null)
            {
                this.list[this.minimum] = field.NextWithSamePriority;
                return field;
            }

            this.minimum++;
        }

        return null;
    }

    /// <summary>
    /// Moves a field whose priority has already been updated in traversalData. The field must
    /// currently be in the oldPriority chain; the loop walks that chain to unlink it. Enqueue then
    /// reinserts it and increments count, so the decrement afterwards keeps count unchanged.
    /// </summary>
    public void Change(Field field, int oldPriority, ref FieldTraversalData[] traversalData)
    {
        Field current = this.list[oldPriority];
        Field next = current.NextWithSamePriority;

        if (current == field)
        {
            this.list[oldPriority] = next;
        }
        else
        {
            while (next != field)
            {
                current = next;
                next = current.NextWithSamePriority;
            }

            current.NextWithSamePriority = field.NextWithSamePriority;
        }

        this.Enqueue(field, ref traversalData);
        this.count--;
    }

    /// <summary>
    /// Resets minimum to int.MaxValue so the next Enqueue sets it from the first priority added.
    /// </summary>
    public void Clear()
    {
        this.list.Clear();
        this.count = 0;
        this.minimum = int.MaxValue;
    }
}
