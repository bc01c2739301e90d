/*
 * An asset holding one text in several languages and returning the entry for the current language.
 * Parse spreads a tab-separated keys string over the translation slots in order and then clears
 * keys. GetTranslatedItem asks TranslationManager for the language and returns that slot's text,
 * or the English text when no slot has that language. Both lookups scan the array in order and use
 * the first slot whose language matches.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class LocalizedString : ScriptableObject
{
    public string keys;
    /// <summary>
    /// These default slots set the order Parse fills: the first tab-separated field goes to
    /// English, the second to French, and so on.
    /// </summary>
    public Translation[] translations = new Translation[]
    {
        new Translation() { language = SystemLanguage.English },
        new Translation() { language = SystemLanguage.French },
        new Translation() { language = SystemLanguage.ChineseTraditional },
        new Translation() { language = SystemLanguage.ChineseSimplified },
        new Translation() { language = SystemLanguage.German },
        new Translation() { language = SystemLanguage.Italian },
        new Translation() { language = SystemLanguage.Japanese },
        new Translation() { language = SystemLanguage.Portuguese },
        new Translation() { language = SystemLanguage.Russian },
        new Translation() { language = SystemLanguage.Spanish }
    };

    public void Parse()
    {
        // For example, "Hello\tBonjour" gives English "Hello" and French "Bonjour". The loop stops
        // once the fields run out, so the later slots keep their old text, and any fields beyond
        // the slot count are ignored.
        string[] splitted = keys.Split('\t');
        // Keys is emptied once it has been read, so afterwards the asset keeps only the
        // per-language texts.
        keys = string.Empty;
        int index = 0;
        foreach (Translation t in translations)
        {
            t.translation = splitted[index];
            index++;
            if (index >= splitted.Length)
            {
                break;
            }
        }
    }

    public string GetTranslatedItem()
    {
        SystemLanguage currentLanguage = TranslationManager.GetLanguage();
        if (HasTranslation(currentLanguage))
        {
            return GetTranslation(currentLanguage);
        }
        else
        {
            return GetTranslation(SystemLanguage.English);
        }
    }

    public bool HasTranslation(SystemLanguage language)
    {
        foreach(Translation translation in translations)
        {
            if(translation.language == language)
            {
                return true;
            }
        }
        return false;
    }

    public string GetTranslation(SystemLanguage language)
    {
        foreach (Translation translation in translations)
        {
            if (translation.language == language)
            {
                return translation.translation;
            }
        }
        Debug.LogWarning("[Translation] A word '" + GetTranslation(SystemLanguage.English) + "' has no translation for language '" + language + "'.");
        return GetTranslation(SystemLanguage.English);
    }
}

[System.Serializable]
public class Translation
{
    public SystemLanguage language;
    [Multiline]
    public string translation;
}
