/*
 * Edits a color through four channel components and shows it in a preview image. Start subscribes
 * UpdateColor to every channel, so any channel change rebuilds currentColor from all four values.
 * SetColor pushes a color into the channels, and each SetValue fires that rebuild as well.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorPicker : MonoBehaviour
{
    [SerializeField] private Image colorPreview;
    [SerializeField] private ColorPickerComp redComp;
    [SerializeField] private ColorPickerComp greenComp;
    [SerializeField] private ColorPickerComp blueComp;
    [SerializeField] private ColorPickerComp alphaComp;

    private Color currentColor;

    void Start() {
        redComp.OnValueChange += UpdateColor;
        greenComp.OnValueChange += UpdateColor;
        blueComp.OnValueChange += UpdateColor;
        alphaComp.OnValueChange += UpdateColor;
    }

    public void SetColor(Color color) {
        currentColor = color;
        colorPreview.color = currentColor;
        redComp.SetValue(currentColor.r);
        greenComp.SetValue(currentColor.g);
        blueComp.SetValue(currentColor.b);
        alphaComp.SetValue(currentColor.a);
    }

    public Color GetColor() {
        return currentColor;
    }

    public void UpdateColor() {
        // Rebuilt from all four stored channel values rather than patching one, so the preview
        // always matches the channels.
        Color color = new Color();
        color.r = redComp.GetValue();
        color.g = greenComp.GetValue();
        color.b = blueComp.GetValue();
        color.a = alphaComp.GetValue();
        currentColor = color;
        colorPreview.color = currentColor;
    }
}
