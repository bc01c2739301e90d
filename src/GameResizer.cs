/*
 * Lays out the UI on a 1920-unit reference height: a top bar of offset units, the game screen of
 * gameHeight units below it, and a bottom bar with the rest. It then copies the same two values
 * into Borders and refreshes it, so that the colliders line up with the UI bands.
 */
using UnityEngine;

public class GameResizer : MonoBehaviour
{
    [SerializeField]
    private RectTransform topBar;
    [SerializeField]
    private RectTransform bottomBar;
    [SerializeField]
    private RectTransform gameScreen;
    [SerializeField]
    private Borders borders;

    [SerializeField]
    private int offset = 192;
    [SerializeField]
    private int gameHeight = 1080;

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (topBar != null) topBar.sizeDelta = new Vector2(0, offset);
        // With the defaults of 192 and 1080, the bottom bar is 648 units tall.
        if (bottomBar != null) bottomBar.sizeDelta = new Vector2(0, 1920 - offset - gameHeight);
        if (gameScreen != null)
        {
            gameScreen.anchoredPosition = new Vector2(0, -offset);
            gameScreen.sizeDelta = new Vector2(0, gameHeight);
        }

        if (borders != null)
        {
            borders.gameHeight = gameHeight;
            borders.offset = offset;
            borders.RefreshBorders();
        }
    }
}
