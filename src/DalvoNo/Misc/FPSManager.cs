/*
 * Asks Unity to target 60 frames per second as soon as this component wakes.
 */
using UnityEngine;
 
namespace DalvoNo.Misc
{
   public class FPSManager : MonoBehaviour
    {
        
        void Awake()
        {
            Application.targetFrameRate = 60;
        }
    }
}
