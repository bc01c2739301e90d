/*
 * On Awake, snaps the RectTransform's anchored position to zero and deactivates the object unless
 * isActiveByDefault is set.
 */
using UnityEngine;

public class ResetPositionAtAwake : MonoBehaviour
{
    [SerializeField]
    private bool isActiveByDefault;

    public void Awake()
    {
        ResetPosition();
        
        if (!isActiveByDefault)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The cast throws if the object has a plain Transform rather than a RectTransform.
    /// </summary>
    public void ResetPosition()
    {
        ((RectTransform) transform).anchoredPosition = Vector2.zero;
    }
}
