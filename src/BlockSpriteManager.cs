/*
 * Holds the block appearance settings (sprite, color, and the show-text and use-color flags) and
 * broadcasts each change through its own static action. Start resets the sprite to default and
 * forces both flags on, which also syncs the two checkbox images and fires the flag events once.
 * The sprite editor calls back into SetSprite, while the flags change only through the toggle
 * methods, which invert the stored value and go through the private setters. Static getters fall
 * back to null, clear and true when no Instance exists.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BlockSpriteManager : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private CheckboxImage showTextCheckbox;
    [SerializeField] private CheckboxImage useColorCheckbox;

    public static BlockSpriteManager Instance;
    public static Action<Sprite> OnSpriteChange;
    public static Action<Color> OnColorChange;
    public static Action<bool> OnTextChange;
    public static Action<bool> OnUseColorChange;
    
    private Sprite currentSprite;
    private Color currentColor;
    private bool showText;
    private bool useColor;

    void Awake() {
        Instance = this;
    }

    void Start() {
        // Set current sprite to default
        SetSprite(null);
        // Going through the setter rather than only the field keeps the checkbox image and
        // listeners in step with the stored value from the first frame.
        showText = true;
        SetShowText(showText);
        useColor = true;
        SetUseColor(useColor);
    }

    public void OpenEditorForSpriteChange() {
        SpriteEditor.OpenEditor(SetSprite);
    }

    public static Sprite GetCurrentSprite() {
        return (Instance != null ? Instance.currentSprite : null);
    }
    
    public static Color GetCurrentColor() {
        return (Instance != null ? Instance.currentColor : Color.clear);
    }
    
    public static bool GetShowText() {
        return (Instance != null ? Instance.showText : true);
    }
    
    public static bool GetUseColor() {
        return (Instance != null ? Instance.useColor : true);
    }

    public void SetSprite(Sprite sprite) {
        currentSprite = sprite;
        if (currentSprite != null) {
            image.sprite = currentSprite;
        } else {
            // The fallback sprite comes from the ball manager, so it is null if that manager has
            // not woken yet.
            image.sprite = BallSpriteManager.DEFAULT_SPRITE;
        }
        if (OnSpriteChange != null) {
            OnSpriteChange(currentSprite);
        }
    }
    
    /// <summary>
    /// No preview image is updated here; the color is only stored and broadcast.
    /// </summary>
    public void SetColor(Color color) {
        currentColor = color;
        if (OnColorChange != null) {
            OnColorChange(currentColor);
        }
    }

    public void ToggleText() {
        SetShowText(!showText);
    }
    
    public void ToggleUseColor() {
        SetUseColor(!useColor);
    }

    private void SetShowText(bool enabled) {
        showText = enabled;
        showTextCheckbox.SetImage(showText);
        if (OnTextChange != null) {
            OnTextChange(showText);
        }
    }

    private void SetUseColor(bool enabled) {
        useColor = enabled;
        useColorCheckbox.SetImage(useColor);
        if (OnUseColorChange != null) {
            OnUseColorChange(useColor);
        }
    }
}
