using UnityEngine.SceneManagement;
using UnityEngine;

namespace DalvoNo.Misc
{
    public class ForcePreload : MonoBehaviour
    {
        void Awake()
        {
            // Opening a scene directly without Preload redirects to build index 0.
            Preload preload = FindObjectOfType<Preload>();
            // preload is not present in the scene, so start the game
            if (preload == null)
                SceneManager.LoadScene(0);
        }
    }
}
