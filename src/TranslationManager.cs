/*
 * Holds the active language for LocalizedString lookups and can reapply every TranslationTextUI.
 * When autoDetectLanguage is set, Awake replaces the serialized language with the system language;
 * with no instance, English is returned.
 */
using UnityEngine;

public class TranslationManager : MonoBehaviour
{
    public static TranslationManager Instance;

    [SerializeField] private SystemLanguage language;
    [SerializeField] private bool autoDetectLanguage;

    public static SystemLanguage GetLanguage()
    {
        if (Instance != null)
        {
            return Instance.language;
        }
        else
        {
            return SystemLanguage.English;
        }
    }

    private void Awake()
    {
        Instance = this;
        if (autoDetectLanguage) {
            language = Application.systemLanguage;
        }
    }

    public void RefreshLanguage()
    {
        // FindObjectsOfTypeAll also returns inactive objects, so hidden texts are refreshed too.
        Object[] texts = Resources.FindObjectsOfTypeAll(typeof(TranslationTextUI));
        foreach (TranslationTextUI text in texts)
        {
            text.Apply();
        }
    }
}
