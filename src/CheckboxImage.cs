/*
 * Shows one of two assigned sprites on the sibling Image depending on a boolean, using the Image
 * cached in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CheckboxImage : MonoBehaviour
{
    [SerializeField] private Sprite spriteIfTrue;
    [SerializeField] private Sprite spriteIfFalse;

    private Image image;

    void Awake() {
        image = GetComponent<Image>();
    }

    public void SetImage(bool cond) {
        image.sprite = cond ? spriteIfTrue : spriteIfFalse;
    }
}
