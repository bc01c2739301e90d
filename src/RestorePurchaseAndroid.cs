/*
 * Keeps its object only on iPhone and macOS players and destroys it on every other platform at
 * start.
 */
using UnityEngine;

public class RestorePurchaseAndroid : MonoBehaviour
{
	void Start ()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXPlayer)
        {
            Destroy(gameObject);
        }
    }
}
