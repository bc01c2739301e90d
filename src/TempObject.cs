/*
 * Destroys its game object Duration seconds after StartCountdown is called.
 */
using UnityEngine;

public class TempObject : MonoBehaviour
{
    public float Duration;

    public void StartCountdown()
    {
        Destroy(gameObject, Duration);
    }
}
