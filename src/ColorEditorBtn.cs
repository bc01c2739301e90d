/*
 * A color swatch button that stores its color, tints its image with it, and passes itself to a
 * registered callback when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorEditorBtn : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image image;

    private Color currentColor;

    /// <summary>
    /// Each call adds another listener, so two calls make one click invoke both callbacks.
    /// </summary>
    public void SetCallback(Action<ColorEditorBtn> callback) {
        button.onClick.AddListener(delegate {
             callback(this);
        });
    }

    public void SetColor(Color color) {
        currentColor = color;
        image.color = currentColor;
    }
    
    public Color GetColor() {
        return currentColor;
    }
}
