/*
 * Forwards step and shoot calls to the hero audio controller, which SetAudioController must assign
 * before either is called.
 */
using UnityEngine;

public class HeroInGameAnimationAudioHandler : MonoBehaviour
{
    private HeroAudioController audioController;

    public void SetAudioController(HeroAudioController audioController)
    {
        this.audioController = audioController;
    }

    public void Step()
    {
        audioController.Step();
    }

    public void Shoot()
    {
        audioController.HeroShoot();
    }
}
