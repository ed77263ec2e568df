/*
 * Maps each field content kind to rules: its radius, its occupied counterpart, whether it counts
 * as occupied, and which fields may take it. Only SpawnPoint has an occupied variant,
 * SpawnPointOccupied, so HasOccupiedVariant is true for SpawnPoint alone.
 */
using System;
using UnityEngine;

public static class FieldContentExtensions
{
    /// <summary>
    /// Only SpawnPoint gives radius 1; every other kind gives 0.
    /// </summary>
    public static int GetFieldRadius(this FieldContent fieldContent)
    {
        switch (fieldContent)
        {
            case FieldContent.Empty:
                return 0;
            case FieldContent.SpawnPoint:
                return 1;
            case FieldContent.Occupied:
                return 0;
            case FieldContent.Unreachable:
                return 0;
            default:
                return 0;
        }
    }

    public static FieldContent GetOccupiedVariant(this FieldContent fieldContent)
    {
        switch (fieldContent)
        {
            case FieldContent.SpawnPoint:
                return FieldContent.SpawnPointOccupied;
            default:
                return fieldContent;
        }
    }

    public static bool IsOccupiedVariant(this FieldContent fieldContent)
    {
        return fieldContent == FieldContent.SpawnPointOccupied;
    }

    public static bool HasOccupiedVariant(this FieldContent fieldContent)
    {
        return fieldContent.GetOccupiedVariant() != fieldContent;
    }

    /// <summary>
    /// Both Occupied and SpawnPointOccupied count as occupied.
    /// </summary>
    public static bool IsOccupied(this FieldContent fieldContent)
    {
        return fieldContent == FieldContent.Occupied || fieldContent == FieldContent.SpawnPointOccupied;
    }
    
    
    
    /// <summary>
    /// Returns a filter for fields that may receive this content. Empty excludes only occupied
    /// spawn points, SpawnPoint needs an empty field, and Occupied and Unreachable also need an
    /// empty field. Any other value matches no field.
    /// </summary>
    public static Predicate<Field> AssignablePredicate(this FieldContent fieldContent)
    {
        switch (fieldContent)
        {
            case FieldContent.Empty:
                return field => !field.FieldContent.IsOccupiedVariant();
            case FieldContent.SpawnPoint:
                return field => field.IsSpawnable;
            case FieldContent.Occupied:
                return field => field.IsEmpty;
            case FieldContent.Unreachable:
                return field => field.IsEmpty;
            default:
                return field => false;
        }
    }
}
