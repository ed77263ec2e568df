using FMODUnity;
using UnityEngine;

/// <summary>
/// Store audio: the section music follows the section, one-shot effects play only while
/// playSoundFX is set, and the motor of the item lift is muted by volume.
/// </summary>
public class StoreAudioController : AudioController
{
    /// <summary>
    /// Must match the FMOD event parameter exactly.
    /// </summary>
    private const string sectionKey = "StoreSection";

    [SerializeField] private StudioEventEmitter music;
    [SerializeField] private StudioEventEmitter motor;
    [SerializeField] private StudioEventEmitter buy;
    [SerializeField] private StudioEventEmitter buyNoItemSelected;
    [SerializeField] private StudioEventEmitter buyCancel;
    [SerializeField] private StudioEventEmitter buyProceed;
    [SerializeField] private StudioEventEmitter selectItem;

    public void OnStateChanged(ShopStateType newState, ShopStateType oldState)
    {
        music.SetParameter(sectionKey, (int)newState);
    }

    public void StopMotor()
    {
        motor.EventInstance.setVolume(0);
    }

    public void Buy() => PlaySoundFX(buy);
    public void BuyNoItemSelected() => PlaySoundFX(buyNoItemSelected);
    public void BuyCancel() => PlaySoundFX(buyCancel);
    public void BuyProceed() => PlaySoundFX(buyProceed);
    public void SelectItem() => PlaySoundFX(selectItem);
}
