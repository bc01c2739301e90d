/*
 * A popup listing selectable sprites for whichever manager opened it. Start builds a null entry
 * followed by one button per sprite and hides itself. OpenEditor shows it and stores the callback,
 * and a press sends that button's sprite, possibly null, to the callback and closes the popup.
 * Closing clears the callback, so presses reach no one until the next OpenEditor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpriteEditor : MonoBehaviour
{
    public static SpriteEditor Instance;

    private UnityAction<Sprite> callback;

    [SerializeField] private SpriteEditorBtn prefab;
    [SerializeField] private Transform container;
    [SerializeField] private Sprite[] sprites;

    void Awake() {
        Instance = this;
    }

    void Start() {
        // Create null button
        CreateButton(null);
        // Create buttons for each sprite
        foreach (Sprite sprite in sprites) {
            CreateButton(sprite);
        }
        // Start disabled
        CloseEditor();  
    }

    void CreateButton(Sprite sprite) {
        SpriteEditorBtn createdBtn = Instantiate(prefab); 
        createdBtn.transform.SetParent(container, false);
        createdBtn.SetSprite(sprite);
        createdBtn.SetCallback(OnButtonPress);
    }

    public void OnButtonPress(SpriteEditorBtn btnPressed) {
        if (callback != null) {
            callback(btnPressed.GetSprite());
        }
        CloseEditor();
    }

    public static void OpenEditor(UnityAction<Sprite> callback) {
        if (Instance != null) {
            Instance.gameObject.SetActive(true);
            Instance.callback = callback;
        }
    }

    public void CloseEditor() {
        gameObject.SetActive(false);
        callback = null;
    }
}
