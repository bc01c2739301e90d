/*
 * A popup that lets the user pick a color for whichever caller opened it. Start builds one button
 * for Color.clear followed by one per preset, then hides the panel. OpenEditor shows it, stores
 * the caller's callback and loads the given color into the picker. A preset press or ApplyChanges
 * sends a color to the callback and closes; closing clears the callback, so nothing is reported
 * until the next OpenEditor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColorEditor : MonoBehaviour
{
    public static ColorEditor Instance;

    private UnityAction<Color> callback;

    [SerializeField] private ColorEditorBtn prefab;
    [SerializeField] private Transform container;
    [SerializeField] private Color[] presetColors;
    [SerializeField] private ColorPicker colorPicker;

    void Awake() {
        Instance = this;
    }

    void Start() {
        // Create buttons for each color
        CreateButton(Color.clear);
        foreach (Color color in presetColors) {
            CreateButton(color);
        }
        // Start disabled
        CloseEditor();  
    }

    void CreateButton(Color color) {
        if (prefab == null) {
            return;
        }
        ColorEditorBtn createdBtn = Instantiate(prefab); 
        createdBtn.transform.SetParent(container, false);
        createdBtn.SetColor(color);
        createdBtn.SetCallback(OnButtonPress);
    }

    public void OnButtonPress(ColorEditorBtn btnPressed) {
        if (callback != null) {
            callback(btnPressed.GetColor());
        }
        CloseEditor();
    }

    public static void OpenEditor(UnityAction<Color> callback, Color color) {
        if (Instance != null) {
            Instance.gameObject.SetActive(true);
            Instance.callback = callback;
            Instance.colorPicker.SetColor(color);
        }
    }

    public void CloseEditor() {
        gameObject.SetActive(false);
        callback = null;
    }
    
    public void ApplyChanges() {
        if (callback != null) {
            callback(colorPicker.GetColor());
        }
        CloseEditor();  
    }
    
    public void CancelChanges() {
        CloseEditor();
    }
}
