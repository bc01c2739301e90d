/*
 * Converts the main orthographic camera's view into world width and height; for example, size 5
 * with aspect 0.5 gives a width of 5 and a height of 10.
 */
using UnityEngine;

public class ScreenSize
{
    public static float GetScreenWorldWidth()
    {
        return GetScreenWorldHeight() * Camera.main.aspect;
    }

    public static float GetScreenWorldHeight()
    {
        return Camera.main.orthographicSize * 2;
    }
}
