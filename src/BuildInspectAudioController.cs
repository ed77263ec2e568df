/*
 * Plays the hangar's FMOD sounds and steers its music event through named parameters. Start runs
 * the base setup and then starts the motor loop once; after that, music and ambient are toggled
 * only by setting event volume to 1 or 0, so those events keep running. Most one-shot UI and
 * camera sounds play only when the inherited playSoundFX flag is set, but the conveyor drag sounds
 * ignore it. The army-size music parameter comes from the total unit count in armyInfo, matched
 * against the musicParameters threshold table by RecalculateArmySizeMusicParameter.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuildInspectAudioController : AudioController
{
    /// <summary>
    /// These strings are FMOD parameter names, looked up by name on the events they are set on, so
    /// they must match the names used there exactly.
    /// </summary>
    private const string locationChangeKey = "HangarLocation";
    private const string armySizeChangeKey = "ArmySize";
    private const string conveyerChangeKey = "Conveyor Stop";
    private const string armyTypeBuildKey = "Army type";

    [Header("Music")]
    [SerializeField]
    StudioEventEmitter music;

    [Header("Build")]
    [SerializeField]
    StudioEventEmitter platformRight;
    [SerializeField]
    StudioEventEmitter platformLeft;
    [SerializeField]
    StudioEventEmitter motor;

    [Header("Camera")]
    [SerializeField]
    StudioEventEmitter gotoBuild;
    [SerializeField]
    StudioEventEmitter gotoInspect;
    [SerializeField]
    StudioEventEmitter zoomIn;

    [Header("Buttons")]
    [SerializeField]
    StudioEventEmitter buy;
    [SerializeField]
    StudioEventEmitter create;
    [SerializeField]
    StudioEventEmitter play;
    [SerializeField]
    StudioEventEmitter returnButton;
    [SerializeField]
    StudioEventEmitter save;
    [SerializeField]
    StudioEventEmitter saveCancel;
    [SerializeField]
    StudioEventEmitter saveProceed;
    [SerializeField]
    StudioEventEmitter editFromCreate;
    [SerializeField]
    StudioEventEmitter createUnit;


    [Header("Upgrades")]
    [SerializeField]
    StudioEventEmitter engine;
    [SerializeField]
    StudioEventEmitter cannon;
    [SerializeField]
    StudioEventEmitter head;
    [SerializeField]
    StudioEventEmitter arms;
    [SerializeField]
    StudioEventEmitter chassis;
    [SerializeField]
    StudioEventEmitter torso;

    [Header("Upgrade room")]
    [SerializeField]
    StudioEventEmitter conveyer;

    [Header("Upgrade room")]
    [SerializeField]
    StudioEventEmitter itemselect;
    [Header("Upgrade room")]
    [SerializeField]
    StudioEventEmitter conveyerCreate;

    [SerializeField]
    private HangarArmyStructure armyInfo;
    /// <summary>
    /// Threshold rows are read in array order and should rise by MinimalAmount, because the lookup
    /// stops at the first row that is lower than the one before it.
    /// </summary>
    [SerializeField]
    private UnitAmountMusicParamers[] musicParameters;

    protected override void Start()
    {
        base.Start();
        motor.Play();
    }
    public void SetMusicLocation(int location)
    {
        music.SetParameter(locationChangeKey, location);
    }

    /// <summary>
    /// Keeps the Parameter of the last row whose MinimalAmount is at most the unit total, and stops
    /// at the first row above the total or below the previous row. Example: rows (0→0), (5→1),
    /// (10→2) and 7 units select 0, then 1, then stop at 10, so SetArmySize(1) is called. An empty
    /// table, or a first row above the total or below zero, gives 0.
    /// </summary>
    public void RecalculateArmySizeMusicParameter()
    {
        int amount = armyInfo.GetTotalUnitAmount();
        int selectedParamter = 0;
        int minimalAmount = 0;
        foreach (var level in musicParameters)
        {
            if(minimalAmount > level.MinimalAmount
            || level.MinimalAmount > amount)
            {
                break;
            }
            selectedParamter = level.Parameter;
            minimalAmount = level.MinimalAmount;
        }
        SetArmySize(selectedParamter);
    }

    /// <summary>
    /// Muting by volume keeps the music event playing, so turning it back on resumes its current
    /// position instead of restarting it.
    /// </summary>
    protected override void PlayMusic(bool play)
    {
        if(play)
        {
            StartMusic();
        } else {
            StopMusic();
        }
    }

    protected override void PlayAmbient(bool play)
    {
        if(play)
        {
            StartMotor();
        } else {
            StopMotor();
        }
    }

    /// <summary>
    /// The event is started first and the army-type parameter is set on it afterwards. The values
    /// do not follow enum order: Infantry 0, Artillery 1, Cavalry 2. Any other type logs an error
    /// and falls back to 0.
    /// </summary>
    public void BuildUnit(UnitType unitType)
    {
        if (!playSoundFX)
        {
            return;
        }
        createUnit.Play();
        switch(unitType)
        {
            case UnitType.Infantry:
                createUnit.SetParameter(armyTypeBuildKey, 0);
                break;
            case UnitType.Cavalry:
                createUnit.SetParameter(armyTypeBuildKey, 2);
                break;
            case UnitType.Artillery:
                createUnit.SetParameter(armyTypeBuildKey, 1);
                break;
            default:
                Debug.LogError("Sound does not exist, playing infantry sound.");
                createUnit.SetParameter(armyTypeBuildKey, 0);
                break;
        }
    }

    /// <summary>
    /// Uses the gotoBuild camera sound for the move between build positions.
    /// </summary>
    public void MoveUpOrDown()
    {
        if (playSoundFX)
        {
            gotoBuild.Play();
        }
    }

    public void PlatformLeft()
    {
        if (playSoundFX)
        {
            platformLeft.Play();
        }
    }

    public void PlatformRight()
    {
        if (playSoundFX)
        {
            platformRight.Play();
        }
    }

    public void SetArmySize(float size)
    {
        music.SetParameter(armySizeChangeKey, size);
    }

    public void GotoUpgradeRoom()
    {
        if (playSoundFX)
        {
            gotoInspect.Play();
        }
    }

    public void ZoomIn()
    {
        if (playSoundFX)
        {
            zoomIn.Play();
        }
    }

    public void Create()
    {
        if (playSoundFX)
        {
            create.Play();
        }
    }

    public void EditFromCreate()
    {
        if (playSoundFX)
        {
            editFromCreate.Play();
        }
    }

    public void PlayButton()
    {
        if (playSoundFX)
        {
            play.Play();
        }
    }

    public void Return()
    {
        if (playSoundFX)
        {
            returnButton.Play();
        }
    }

    public void Save()
    {
        if (playSoundFX)
        {
            save.Play();
        }
    }

    public void SaveCancel()
    {
        if (playSoundFX)
        {
            saveCancel.Play();
        }
    }
    public void SaveProceed()
    {
        if (playSoundFX)
        {
            saveProceed.Play();
        }
    }

    public void SelectHead()
    {
        if (playSoundFX)
        {
            head.Play();
        }
    }
    public void SelectEngine()
    {
        if (playSoundFX)
        {
            engine.Play();
        }
    }
    public void SelectCannon()
    {
        if (playSoundFX)
        {
            cannon.Play();
        }
    }
    public void SelectArms()
    {
        if (playSoundFX)
        {
            arms.Play();
        }
    }
    public void SelectChassis()
    {
        if (playSoundFX)
        {
            chassis.Play();
        }
    }
    public void SelectTorso()
    {
        if (playSoundFX)
        {
            torso.Play();
        }
    }
    /// <summary>
    /// Starts the edit conveyor and sets its stop parameter to 0; StopDragEdit only sets that
    /// parameter to 1 and does not stop the emitter.
    /// </summary>
    public void StartDragEdit()
    {
        conveyer.Play();
        conveyer.SetParameter(conveyerChangeKey, 0);
    }
    public void StopDragEdit()
    {
        conveyer.SetParameter(conveyerChangeKey, 1);
    }
    /// <summary>
    /// Same pattern as the edit conveyor, on a separate emitter for the create screen.
    /// </summary>
    public void StartDragCreate()
    {
        conveyerCreate.Play();
        conveyerCreate.SetParameter(conveyerChangeKey, 0);
    }
    public void StopDragCreate()
    {
        conveyerCreate.SetParameter(conveyerChangeKey, 1);
    }
    public void SelectItem()
    {
        if (playSoundFX)
        {
            itemselect.Play();
        }
    }

    /// <summary>
    /// Changes only the volume of the motor instance that Start began, leaving the event itself
    /// running.
    /// </summary>
    public void StartMotor()
    {
        motor.EventInstance.setVolume(1);
    }

    public void StopMotor()
    {
        motor.EventInstance.setVolume(0);
    }

    /// <summary>
    /// Mutes or unmutes the music instance without stopping or starting it.
    /// </summary>
    public void StartMusic()
    {
        music.EventInstance.setVolume(1);
    }
    public void StopMusic()
    {
        music.EventInstance.setVolume(0);
    }

    /// <summary>
    /// One threshold row: from MinimalAmount units upward, the ArmySize music parameter takes the
    /// value Parameter.
    /// </summary>
    [System.Serializable]
    private class UnitAmountMusicParamers
    {
        [SerializeField]
        private int minimalAmount;
        [SerializeField]
        private int parameter;
        public int MinimalAmount
        {
            get
            {
                return minimalAmount;
            }
        }
        public int Parameter
        {
            get
            {
                return parameter;
            }
        }
    }

}
