/*
 * A debug menu that persists across scene loads and offers scene switching, ad-mode toggles, a
 * data reset and test actions. Start marks the object persistent, calls
 * MixpanelManager.Instantiate, opens the menu and wires the toggle and reset buttons. It then
 * builds one numbered button per build scene and labels the ad buttons. Actions that load a scene
 * call ToggleMenu afterwards.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class SceneSelector : MonoBehaviour
{
    [SerializeField] private AdManager adManager;
    [SerializeField] private Ball ballPrefab;
    [SerializeField] private Button toggleBtn;
    [SerializeField] private GameObject menu;
    [SerializeField] private Button resetBtn;
    [SerializeField] private RectTransform sceneBtnContainer;
    [SerializeField] private Button sceneBtnPrefab;
    [SerializeField] private Button adUnitBtn;
    [SerializeField] private Button debugAdBtn;
    [SerializeField] private GameObject adDebugTextObj;

    private bool opened;

    public static int currentSceneBuildIndex = 0;
    
    void Start () {
        DontDestroyOnLoad(gameObject);
        MixpanelManager.Instantiate();
        // Opened is set false and then flipped, so the menu and the ad debug text start out
        // visible.
        opened = false;
        ToggleMenu();
        toggleBtn.onClick.AddListener(ToggleMenu);
        resetBtn.onClick.AddListener(ResetData);
        // Create Scene change buttons
        for (int i = 1; i < SceneManager.sceneCountInBuildSettings; i++) {
            Button createdBtn = Instantiate(sceneBtnPrefab);
            createdBtn.transform.SetParent(sceneBtnContainer, false);
            createdBtn.GetComponentInChildren<Text>().text = i.ToString();
            // Each listener needs its own copy of the index, because a lambda capturing the loop
            // variable would see its final value.
            int index = i;
            createdBtn.onClick.AddListener(delegate {
                LoadScene(index);
            });
        }
        SetupAdsBtn();
    }

    /// <summary>
    /// Sets the two-line labels from the current AdManager flags: "AdUnit" with Test or Prod for
    /// sandbox, and "Debug" with On or Off for debug.
    /// </summary>
    public void SetupAdsBtn() {
        if (adManager.sandbox) {
            adUnitBtn.GetComponentInChildren<Text>().text = "AdUnit" + System.Environment.NewLine + "Test";
        } else {
            adUnitBtn.GetComponentInChildren<Text>().text = "AdUnit" + System.Environment.NewLine + "Prod";
        }
        if (adManager.debug) {
            debugAdBtn.GetComponentInChildren<Text>().text = "Debug" + System.Environment.NewLine + "On";
        } else {
            debugAdBtn.GetComponentInChildren<Text>().text = "Debug" + System.Environment.NewLine + "Off";
        }
    }

    public void ToggleAdUnitBtn() {
        // The sandbox toggle runs first, so the label reflects the new state.
        adManager.ToggleSandbox();
        if (adManager.sandbox) {
            adUnitBtn.GetComponentInChildren<Text>().text = "AdUnit" + System.Environment.NewLine + "Test";
        } else {
            adUnitBtn.GetComponentInChildren<Text>().text = "AdUnit" + System.Environment.NewLine + "Prod";
        }
    }

    public void ToggleDebugBtn() {
        adManager.debug = !adManager.debug;
        if (adManager.debug) {
            debugAdBtn.GetComponentInChildren<Text>().text = "Debug" + System.Environment.NewLine + "On";
        } else {
            debugAdBtn.GetComponentInChildren<Text>().text = "Debug" + System.Environment.NewLine + "Off";
        }
    }

	/// <summary>
	/// Does nothing when no InAppManager is found, and passes null to ProcessNoAds.
	/// </summary>
	public void NoAds () {
        InAppManager inAppManager = FindObjectOfType<InAppManager>();
        if (inAppManager) {
            inAppManager.ProcessNoAds(null);
        }
	}

    /// <summary>
    /// Places a new ball at the world origin and loads its state from the saved entry keyed by its
    /// upgrade id.
    /// </summary>
    public void AddBall() {
        Ball ball = Instantiate(ballPrefab);
        ball.transform.position = Vector3.zero;
        ball.LoadSave(PlayerData.GetBall(ball.Upgrade.Id));
    }

    public void ToggleMenu() {
        opened = !opened;
        menu.SetActive(opened);
        adDebugTextObj.SetActive(opened);
    }

    public void AddMoney() {
        GameManager gameManager = FindObjectOfType<GameManager>();
        if (gameManager != null) {
            // Adds a hundred times the current total; for example, a total of 50 adds 5000.
            gameManager.IncrementScore(gameManager.GetTotalScore() * 100);
        }
    }

    public void ShowNote() {
        NotationManager.DisplayMenu();
        ToggleMenu();
    }

    public void ResetData() {
        // Deletes every PlayerPrefs key, then flashes the reset button green, fading back to white
        // over one second.
        PlayerPrefs.DeleteAll();
        Image img = resetBtn.GetComponent<Image>();
        // Completing any running tween on the image first stops repeated presses from stacking
        // fades.
        DOTween.Complete(img, false);
        img.color = Color.green;
        img.DOColor(Color.white, 1f);

        // The active scene is reloaded only when it is not build index 0; on index 0 the data is
        // cleared, but the scene and the open menu stay as they are.
        if(SceneManager.GetActiveScene().buildIndex > 0) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            ToggleMenu();
        }
    }

    /// <summary>
    /// Requests the advertising identifier asynchronously and writes the id, the tracking flag and
    /// the error to both DebugText and the console.
    /// </summary>
    public void ShowIDFA() {
        Application.RequestAdvertisingIdentifierAsync(
        (string advertisingId, bool trackingEnabled, string error) => {
            string message = "IDFA: " + advertisingId + System.Environment.NewLine +
                                    "trackingEnabled: " + trackingEnabled + System.Environment.NewLine +
                                    "error: " + error;
            DebugText.Log(message);
            Debug.Log(message);
        });
    }
    
    public void LoadScene(int i) {
        SceneManager.LoadScene(i);
        // Flips the menu after requesting the load; when called from the open menu, this closes
        // it.
        ToggleMenu();
    }
}
