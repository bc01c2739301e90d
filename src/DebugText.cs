/*
 * Mirrors log lines into an on-screen Text: the last awakened instance is kept statically, Log
 * prefixes the current time and appends the line both to that Text and to the Unity console, and
 * ClearLog empties it; both do nothing until an instance has woken.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DebugText : MonoBehaviour
{
    private static DebugText instance;
    private Text debugText;

    private void Awake()
    {
        instance = this;
        debugText = GetComponent<Text>();
        debugText.text = string.Empty;
    }

	public static void Log(string text)
    {
        if (instance == null)
        {
            return;
        }

        string str = "[" + System.DateTime.Now + "] " + text;
        instance.debugText.text += str + System.Environment.NewLine;

        Debug.Log(str);
    }

    public void ClearLog()
    {
        if (instance == null)
        {
            return;
        }

        instance.debugText.text = string.Empty;
    }
}
