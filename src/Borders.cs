/*
 * Sizes and places up to five box colliders around the camera view, using a layout measured on a
 * 1920-unit reference height. That layout has a top band of offset units, a game area of
 * gameHeight units below it, and a bottom band that takes the remainder. Each collider that is not
 * assigned is skipped. GameResizer writes new offset and gameHeight values and then calls
 * RefreshBorders again.
 */
using UnityEngine;

public class Borders : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D topCollider;
    [SerializeField]
    private BoxCollider2D botCollider;
    [SerializeField]
    private BoxCollider2D leftCollider;
    [SerializeField]
    private BoxCollider2D rightCollider;
    [SerializeField]
    private BoxCollider2D blockZone;

    public int offset;
    public int gameHeight;

    private void Start()
    {
        RefreshBorders();
    }

    public void RefreshBorders()
    {
        Vector2 worldSize = new Vector2(ScreenSize.GetScreenWorldWidth(), ScreenSize.GetScreenWorldHeight());

        if (topCollider != null)
        {
            // Reference units become world units through offset / 1920 * world height; for
            // example, offset 192 on a view 10 units high gives a 1-unit band at the very top.
            topCollider.size = new Vector2(worldSize.x, offset / 1920f * worldSize.y);
            topCollider.offset = new Vector2(0, worldSize.y / 2f - topCollider.size.y / 2f);
        }

        if (botCollider != null)
        {
            // The bottom band takes what remains; with offset 192 and gameHeight 1080, that is
            // 648/1920 of the view height.
            botCollider.size = new Vector2(worldSize.x, (1920 - offset - gameHeight) / 1920f * worldSize.y);
            botCollider.offset = new Vector2(0, -worldSize.y / 2f + botCollider.size.y / 2f);
        }

        if (leftCollider != null)
        {
            // The side walls are one unit wide and centred half a unit outside the left and right
            // view edges.
            leftCollider.size = new Vector2(1f, worldSize.y);
            leftCollider.offset = new Vector2(-(worldSize.x + leftCollider.size.x) / 2f, 0);
        }

        if (rightCollider != null)
        {
            rightCollider.size = new Vector2(1f, worldSize.y);
            rightCollider.offset = new Vector2((worldSize.x + rightCollider.size.x) / 2f, 0);
        }

        // The block zone sits directly under the top band and is positioned from the top
        // collider's size, so it is skipped when there is no top collider.
        if (blockZone != null && topCollider != null)
        {
            blockZone.size = new Vector2(worldSize.x, gameHeight / 1920f * worldSize.y);
            blockZone.offset = new Vector2(0, worldSize.y / 2f - topCollider.size.y - blockZone.size.y/2f);
        }
    }
}
