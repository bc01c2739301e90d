/*
 * One color channel: a slider value kept in currentValue and announced through OnValueChange.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorPickerComp : MonoBehaviour
{
    [SerializeField] private Image color;
    [SerializeField] private Slider slider;

    private float currentValue;
    public UnityAction OnValueChange;

    /// <summary>
    /// Updates the slider and the stored value together; UpdateValue alone leaves the slider
    /// untouched.
    /// </summary>
    public void SetValue(float value) {
        slider.value = value;
        UpdateValue(value);
    }

    public void UpdateValue(float value) {
        currentValue = value;
        if (OnValueChange != null) { 
            OnValueChange();
        }
    }

    public float GetValue() {
        return currentValue;
    }
}
