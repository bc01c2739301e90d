/*
 * Keeps the background color, applies it to the main camera and a swatch image, and opens the
 * shared color editor with SetBackgroundColor as the callback. Color.clear stands for the default:
 * the camera turns black and the swatch shows the ball manager's default sprite in white.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ColorsManager : MonoBehaviour
{
    [SerializeField] private Image backgroundColorImage;

    public static ColorsManager Instance;
    public static Action<Color> OnColorChange;
    
    private Color backgroundColor;

    void Awake() {
        Instance = this;
    }

    void Start() {
        // Set background color to default
        SetBackgroundColor(Color.clear);
    }

    public void OpenEditorForBackgroundColorChange() {
        ColorEditor.OpenEditor(SetBackgroundColor, backgroundColor);
    }

    public void SetBackgroundColor(Color color) {
        backgroundColor = color;
        if (color != Color.clear) {
            Camera.main.backgroundColor = backgroundColor;
            backgroundColorImage.sprite = null;
            backgroundColorImage.color = backgroundColor;
        } else {
            Camera.main.backgroundColor = Color.black;
            backgroundColorImage.sprite = BallSpriteManager.DEFAULT_SPRITE;
            backgroundColorImage.color = Color.white;
        }
    }
}
