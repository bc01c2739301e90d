/*
 * Places and scales an object just outside one screen edge so that it acts as a wall, including in
 * edit mode. IsVertical selects the top or bottom edge, and otherwise the left or right edge.
 * IsInverted moves the wall to the negative side. OffsetY shifts only the top and bottom cases,
 * and it is also multiplied by the side sign.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Border : MonoBehaviour
{
    public bool IsInverted;
    public bool IsVertical;
    public float OffsetY;

    private void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        float thickness = 5.0f;
        float width = thickness;
        float height = ScreenSize.GetScreenWorldHeight();

        float dir = IsInverted ? -1 : 1;

        if (IsVertical)
        {
            height = thickness;
            width = ScreenSize.GetScreenWorldWidth();
            // The centre sits half a thickness beyond the edge: with a world height of 10, y = 5 +
            // 2.5 + OffsetY, or the negative of that when inverted.
            transform.position = new Vector3(0, dir * (ScreenSize.GetScreenWorldHeight()/2.0f + height/2.0f + OffsetY));
        }
        else
        {
            transform.position = new Vector3(dir * (ScreenSize.GetScreenWorldWidth() /2.0f + width/2.0f), 0);
        }

        transform.localScale = new Vector3(width, height);
    }
}
