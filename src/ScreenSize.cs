using UnityEngine;

public class ScreenSize
{
    /// <summary>
    /// Derived from the orthographic height. For example, size 5 at aspect 0.5625 gives 10 by
    /// 5.625.
    /// </summary>
    public static float GetScreenWorldWidth()
    {
        float width = GetScreenWorldHeight() * Camera.main.aspect; ;
        return width;
    }

    public static float GetScreenWorldHeight()
    {
        float height = Camera.main.orthographicSize * 2;
        return height;
    }
}
