/*
 * Copies the shared vibrate setting into a toggle on Start, then writes every later toggle change
 * back to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrationToggle : MonoBehaviour
{   
    [SerializeField] private Toggle toggle;

    private ApplicationSettings settings;

    private void Start()
    {
        settings = DependenciesContainer.Instance.Settings;

        // Set before the listener is attached, so this initial assignment does not write back.
        toggle.isOn = settings.Vibrate;
        toggle.onValueChanged.AddListener(SetVibration);
    }

    private void SetVibration(bool shouldVibrate)
    {
        settings.Vibrate = shouldVibrate;
    }
}
