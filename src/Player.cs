/*
 * Abstract base for a player that exposes a static instance, an identity, an army, and conversion
 * to and from a PlayerDataModel; subclasses must assign instance themselves.
 */
using OblefenAssets.Saving;
using UnityEngine;

public abstract class Player : MonoBehaviour
{
    protected static Player instance;

    public static Player Instance => instance;

    public abstract int PlayerId { get; }
    public abstract string DisplayName { get; }
    public abstract Army Army { get; set; }


    public abstract void FromDataModel(PlayerDataModel model);

    public abstract PlayerDataModel ToDataModel();
}
