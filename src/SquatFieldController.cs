using System;
using UnityEngine;

/// <summary>
/// Keeps the field a squat stands on: moving to another field frees the old one and occupies the new one (synced to
/// every client), takes a local squat's sight along, then raises FieldChanged.
/// </summary>
public class SquatFieldController : MonoBehaviour
{
    public event Action<Field> FieldChanged;

    private Field location;

    public void Init()
    {
        Location = FieldGroup.Instance.GetField(transform.position);
    }

    /// <summary>
    /// Before Init (a squat of the other player on this client) it is the field under the squat.
    /// </summary>
    public Field Location
    {
        get { return location != null ? location : FieldGroup.Instance.GetField(transform.position); }
        set
        {
            if (location == value)
            {
                return;
            }
            Squat squat = GetComponent<Squat>();
            bool moveSight = location != null && squat.IsLocalSquat();
            if (location != null && location.Squat == squat)
            {
                location.RemoveSquat();
            }
            if (moveSight) squat.RemoveFieldOfView();
            location = value;
            if (location != null)
            {
                location.SetSquat(squat);
                if (moveSight) squat.RefreshFieldOfView();
            }
            FieldChanged?.Invoke(location);
        }
    }
}
