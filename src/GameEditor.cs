/*
 * Exposes a SelectSprite method that takes a Button; its body is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEditor : MonoBehaviour
{
    public void SelectSprite(Button btn) {
    }
}
