/*
 * Keeps the object this component sits on alive across scene loads by marking it in Awake.
 */
using UnityEngine;
 
 namespace DalvoNo.Misc
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad( gameObject );
        }
    }
}
