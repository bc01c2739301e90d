/*
 * A sprite choice button that stores its sprite, displays it, and passes itself to a registered
 * callback when clicked.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpriteEditorBtn : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image image;

    private Sprite currentSprite;

    public void SetCallback(Action<SpriteEditorBtn> callback) {
        button.onClick.AddListener(delegate {
             callback(this);
        });
    }

    public void SetSprite(Sprite sprite) {
        currentSprite = sprite;
        // A null sprite stays stored as null, so choosing it reports "default" while the image
        // shows the ball manager's default sprite.
        if (sprite != null) {
            image.sprite = currentSprite;
        } else {
            image.sprite = BallSpriteManager.DEFAULT_SPRITE;
        }
    }
    
    public Sprite GetSprite() {
        return currentSprite;
    }
}
