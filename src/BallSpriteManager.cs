/*
 * Keeps the ball's chosen sprite and color, mirrors them onto two preview images, and broadcasts
 * each change through static actions. The sprite and color editors are opened with SetSprite or
 * SetColor as their callback, so a choice made there comes back through the same setters that
 * Start uses for the defaults. A null sprite or a clear color means "default": the stored value
 * stays null or clear, while the preview falls back to the default sprite.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BallSpriteManager : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private Image colorImage;
    [SerializeField] private Sprite defaultSprite;
    /// <summary>
    /// Other managers and editor buttons use this as their shared fallback sprite; it is null until
    /// an instance has run Awake.
    /// </summary>
    public static Sprite DEFAULT_SPRITE => (Instance != null ? Instance.defaultSprite : null);

    public static BallSpriteManager Instance;
    public static Action<Sprite> OnSpriteChange;
    public static Action<Color> OnColorChange;
    
    private Sprite currentSprite;
    private Color currentColor;

    void Awake() {
        Instance = this;
    }

    void Start() {
        // Set current sprite to default
        SetSprite(null);
        SetColor(Color.clear);
    }

    public void OpenEditorForSpriteChange() {
        SpriteEditor.OpenEditor(SetSprite);
    }
    
    public void OpenEditorForColorChange() {
        ColorEditor.OpenEditor(SetColor, currentColor);
    }

    public static Sprite GetCurrentSprite() {
        return (Instance != null ? Instance.currentSprite : null);
    }
    
    public static Color GetCurrentColor() {
        return (Instance != null ? Instance.currentColor : Color.clear);
    }

    public void SetSprite(Sprite sprite) {
        currentSprite = sprite;
        if (currentSprite != null) {
            image.sprite = currentSprite;
        } else {
            image.sprite = DEFAULT_SPRITE;
        }
        // Listeners receive the stored value, so a default choice arrives as null, not as the
        // fallback sprite.
        if (OnSpriteChange != null) {
            OnSpriteChange(currentSprite);
        }
    }

    public void SetColor(Color color) {
        currentColor = color;
        // Color.clear marks "no color chosen", so the swatch shows the default sprite tinted white
        // instead of a transparent fill.
        if (color != Color.clear) {
            colorImage.sprite = null;
            colorImage.color = currentColor;
        } else {
            colorImage.sprite = DEFAULT_SPRITE;
            colorImage.color = Color.white;
        }
        if (OnColorChange != null) {
            OnColorChange(currentColor);
        }
    }
}
