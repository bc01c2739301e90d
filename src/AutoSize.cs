/*
 * Stretches the assigned box collider's width to the camera's full world width when the component
 * starts, keeping its height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoSize : MonoBehaviour
{
    public BoxCollider2D BoxCollider;

    private void Start()
    {
        Refresh();
    }

    private void Refresh()
    {
        BoxCollider.size = new Vector2(ScreenSize.GetScreenWorldWidth(), BoxCollider.size.y);
    }
}
