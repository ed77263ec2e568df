/*
 * Plays FMOD sounds for an army unit. SetType picks the die, shoot and walk emitters for one unit
 * type, and the other methods play those emitters or set their parameters, so SetType must run
 * before any of them. Play and start calls do nothing while the inherited playSoundFX flag is off.
 * The shoot sound also follows the map camera's zoom level through a handler subscribed in Start
 * and removed in OnDestroy.
 */
using System;
using UnityEngine;

public class ArmyAudioController : AudioController
{
    [SerializeField]
    private FMODUnity.StudioEventEmitter bulletHit = default;
    [SerializeField]
    private UnitSounds[] unitSounds = default;

    /// <summary>
    /// Set by SetType and null until then; every play and stop method reads it.
    /// </summary>
    private UnitSounds currentUnitTypeSounds;

    /// <summary>
    /// Names of parameters set on the emitters by name; Stop is set to 0 to run a sound and 1 to
    /// stop it.
    /// </summary>
    private const string squadSizeParameterKey = "SquadSize";
    private const string stopParameterKey = "Stop";
    private const string ZoomLevelParameterKey = "Zoom level";

    /// <summary>
    /// Every entry is scanned, so with duplicate types the last match wins. When nothing matches
    /// and no set was chosen earlier, it logs an error and falls back to the first entry, which
    /// needs the array to hold at least one entry.
    /// </summary>
    public void SetType(UnitType type)
    {
        foreach (UnitSounds unitSound in unitSounds)
        {
            if (unitSound.Type == type)
            {
                currentUnitTypeSounds = unitSound;
            }
        }

        if (currentUnitTypeSounds == null)
        {
            Debug.LogError("No sounds for unit " + type + " using diffrent unit sounds");
            currentUnitTypeSounds = unitSounds[0];
        }
    }

    private void Start()
    {
        FieldMapCamera.instance.OnZoomLevelChange += SetCurrentShootZoomLevel;
    }

    private void OnDestroy()
    {
        // The camera may already be gone during teardown, so the unsubscribe is skipped then.
        if (FieldMapCamera.instance != null)
            FieldMapCamera.instance.OnZoomLevelChange -= SetCurrentShootZoomLevel;
    }

    public void UnitDie()
    {
        if (!playSoundFX)
        {
            return;
        }

        currentUnitTypeSounds.Die.Play();
    }

    public void ArmyStartShooting(int squadSize)
    {
        if (!playSoundFX)
        {
            return;
        }

        // Stop is reset to 0 before Play so a sound ended earlier by ArmyStopShooting runs again.
        currentUnitTypeSounds.Shoot.SetParameter(stopParameterKey, 0);
        currentUnitTypeSounds.Shoot.Play();
        // The parameter gets the squad size minus one, e.g. a squad of 4 sets 3.
        currentUnitTypeSounds.Shoot.SetParameter(squadSizeParameterKey, squadSize - 1);
        // The zoom event fires only on a change, so the current level is pushed here to match the
        // camera when shooting starts.
        SetCurrentShootZoomLevel(FieldMapCamera.instance.ZoomLevel);
    }

    public void BulletHit()
    {
        if (playSoundFX)
        { 
            bulletHit.Play();
        }
    }

    /// <summary>
    /// Not gated by playSoundFX, so shooting can be ended even after effects are turned off.
    /// </summary>
    public void ArmyStopShooting()
    {
        currentUnitTypeSounds.Shoot.SetParameter(stopParameterKey, 1);
    }

    public void ArmyStartWalking()
    {
        if (!playSoundFX)
        {
            return;
        }

        currentUnitTypeSounds.Walk.SetParameter(stopParameterKey, 0);
        currentUnitTypeSounds.Walk.Play();
    }

    public void ArmyStopWalking()
    {
        if (currentUnitTypeSounds != null)
        {
            currentUnitTypeSounds.Walk.SetParameter(stopParameterKey, 1);
        }
    }

    /// <summary>
    /// Handler for the camera's zoom event, also called from ArmyStartShooting.
    /// </summary>
    private void SetCurrentShootZoomLevel(int zoomLevel)
    {
        currentUnitTypeSounds.Shoot.SetParameter(ZoomLevelParameterKey, zoomLevel);
    }

    /// <summary>
    /// One inspector entry pairing a unit type with its die, shoot and walk emitters.
    /// </summary>
    [Serializable]
    private class UnitSounds
    {
        [SerializeField]
        private UnitType type = default;
        [SerializeField]
        private FMODUnity.StudioEventEmitter die = default;
        [SerializeField]
        private FMODUnity.StudioEventEmitter shoot = default;
        [SerializeField]
        private FMODUnity.StudioEventEmitter walk = default;

        public UnitType Type { get { return type; } }
        public FMODUnity.StudioEventEmitter Die { get { return die; } }
        public FMODUnity.StudioEventEmitter Shoot { get { return shoot; } }
        public FMODUnity.StudioEventEmitter Walk { get { return walk; } }
    }
}
