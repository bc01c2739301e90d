/*
 * Startup script: it initialises the Mixpanel manager and then loads the scene at
 * SceneSelector.currentSceneBuildIndex. The load happens after preloadDuration seconds, or at once
 * when that value is zero or less.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DalvoNo.Misc
{
	public class Preload : MonoBehaviour {

        [SerializeField]
        private float preloadDuration = 2.0f;

        void Start()
        {
            MixpanelManager.Instantiate();
            if (preloadDuration > 0)
            {
                // add a little delay before starting the game
                Invoke("LoadScene", preloadDuration);
            }
            else
            {
                // start game immediatly
                LoadScene();
            }
        }

        /// <summary>
        /// This method is called by name through Invoke, so renaming it also means changing that
        /// string.
        /// </summary>
        void LoadScene()
        {
            SceneManager.LoadScene(SceneSelector.currentSceneBuildIndex);
        }
    }
}
