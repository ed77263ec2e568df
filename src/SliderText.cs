/*
 * Shows its Slider's value in a Text label, cut to an integer (3.8 shows "3"), at start and on
 * each change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderText : MonoBehaviour
{
    Slider slider;

    [SerializeField] Text text;

    void Start()
    {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(UpdateText);
        UpdateText(slider.value);
    }

    void UpdateText(float value)
    {
        if (text != null)
        {
            text.text = ((int)value) + "";
        }
    }
}
