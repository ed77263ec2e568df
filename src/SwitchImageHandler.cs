/*
 * Keeps two images matched to a toggle, showing on while it is on and off otherwise, from Start
 * and after every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchImageHandler : MonoBehaviour
{
    [SerializeField] private Image on;
    [SerializeField] private Image off;
    [SerializeField] private Toggle toggle;

    private void Start()
    {
        SetImages(toggle.isOn);
        toggle.onValueChanged.AddListener(SetImages);
    }

    void SetImages(bool setting)
    {
        on.enabled = setting;
        off.enabled = !setting;
    }
}
