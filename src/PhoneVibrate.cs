using UnityEngine;

/// <summary>
/// Vibrates the phone for a while (milliseconds), or stops it.
/// </summary>
public static class PhoneVibrate
{
    /// <summary>
    /// The time the vibration runs until, 0 when stopped.
    /// </summary>
    public static float VibratingUntil { get; private set; }

    public static void Vibrate(long milliseconds)
    {
        Handheld.Vibrate();
        VibratingUntil = Time.time + milliseconds / 1000f;
    }

    public static void Cancel()
    {
        VibratingUntil = 0f;
    }
}
