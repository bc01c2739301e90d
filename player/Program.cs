// The player: registers the scenes, loads the preload and runs the game on commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private const string Usage = "commands: show | tap X Y | click PATH | hold PATH S | set PATH VALUE | wait S | pause | resume | network on|off | quit";

    public static int Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length)
            {
                EngineHost.PrefsPath = args[++i];
            }
            else
            {
                Console.Error.WriteLine("usage: player [--prefs FILE]  (then one command a line on standard input)");
                return 2;
            }
        }

        EngineHost.ExceptionLogged += PrintException;
        Scenes.Register();
        EngineHost.Start(0);

        string line;
        while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            Execute(line);
            if (EngineHost.HasQuit)
            {
                Console.WriteLine("the game has quit");
            }
        }
        if (!EngineHost.HasQuit)
        {
            EngineHost.Quit();
        }
        Console.Out.Flush();
        return 0;
    }

    private static void Execute(string line)
    {
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (command)
            {
                case "show":
                    Show();
                    break;
                case "tap":
                    EngineHost.Touch(new Vector2(Number(words[0]), Number(words[1])));
                    EngineHost.Frame();
                    EngineHost.Frame();
                    break;
                case "click":
                    GameObject target = Find(rest);
                    if (target != null)
                    {
                        if (!EngineHost.Click(target))
                        {
                            Console.WriteLine("ERROR: not clickable: " + rest);
                        }
                        EngineHost.Frame();
                    }
                    break;
                case "hold":
                    GameObject held = Find(PathBeforeLast(rest));
                    if (held != null && !EngineHost.Hold(held, Number(words[words.Length - 1])))
                    {
                        Console.WriteLine("ERROR: not clickable: " + PathBeforeLast(rest));
                    }
                    break;
                case "set":
                    GameObject sliderObject = Find(PathBeforeLast(rest));
                    Slider slider = sliderObject != null ? sliderObject.GetComponent<Slider>() : null;
                    if (sliderObject != null && slider == null)
                    {
                        Console.WriteLine("ERROR: no slider on " + PathBeforeLast(rest));
                    }
                    else if (slider != null)
                    {
                        slider.value = Number(words[words.Length - 1]);
                        EngineHost.Frame();
                    }
                    break;
                case "wait":
                    EngineHost.Run(Number(words[0]));
                    break;
                case "pause":
                    EngineHost.Pause();
                    EngineHost.Frame();
                    break;
                case "resume":
                    EngineHost.Resume();
                    EngineHost.Frame();
                    break;
                case "network":
                    EngineHost.NetworkReachable = words[0] == "on";
                    break;
                case "quit":
                    EngineHost.Quit();
                    break;
                default:
                    Console.WriteLine("ERROR: unknown command; " + Usage);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("ERROR: bad arguments; " + Usage);
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    private static string PathBeforeLast(string rest)
    {
        int space = rest.LastIndexOf(' ');
        return space < 0 ? rest : rest.Substring(0, space).Trim();
    }

    private static void PrintException(Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null)
        {
            e = e.InnerException;
        }
        Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message);
        string[] stack = (e.StackTrace ?? string.Empty).Split('\n');
        foreach (string frame in stack.Where(s => s.Trim().Length > 0 && !s.Contains(" System.Reflection.") && !s.Contains("InvokeStub_")).Take(4))
        {
            Console.WriteLine("    " + frame.Trim());
        }
    }

    /// <summary>Unique path of every live object: names from the root joined by '/', a name shared by siblings gets [sibling index].</summary>
    public static Dictionary<GameObject, string> Paths(IList<GameObject> all)
    {
        Dictionary<GameObject, string> paths = new Dictionary<GameObject, string>();
        List<GameObject> roots = all.Where(g => g.transform.parent == null).ToList();
        foreach (GameObject go in all)
        {
            PathOf(go, roots, paths);
        }
        return paths;
    }

    private static string PathOf(GameObject go, List<GameObject> roots, Dictionary<GameObject, string> paths)
    {
        if (paths.TryGetValue(go, out string known))
        {
            return known;
        }
        Transform parent = go.transform.parent;
        List<GameObject> siblings = roots;
        if (parent != null)
        {
            siblings = new List<GameObject>();
            for (int i = 0; i < parent.childCount; i++)
            {
                siblings.Add(parent.GetChild(i).gameObject);
            }
        }
        string name = go.name;
        if (siblings.Count(s => s.name == go.name) > 1)
        {
            name += "[" + siblings.IndexOf(go) + "]";
        }
        string path = parent == null ? name : PathOf(parent.gameObject, roots, paths) + "/" + name;
        paths[go] = path;
        return path;
    }

    public static GameObject Find(string path)
    {
        foreach (KeyValuePair<GameObject, string> pair in Paths(EngineHost.SceneObjects.ToList()))
        {
            if (pair.Value == path)
            {
                return pair.Key;
            }
        }
        Console.WriteLine("ERROR: no object " + path);
        return null;
    }

    private static void Show()
    {
        Scene scene = SceneManager.GetActiveScene();
        Console.WriteLine("scene " + scene.buildIndex + " \"" + scene.name + "\"");
        List<GameObject> all = EngineHost.SceneObjects.ToList();
        Dictionary<GameObject, string> paths = Paths(all);
        Camera cam = Camera.main;
        if (cam != null)
        {
            Console.WriteLine("camera background=" + cam.backgroundColor);
        }
        foreach (GameObject go in all)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            string path = paths[go] + (Hidden(go.transform) ? " [hidden]" : string.Empty);
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                Console.WriteLine("text " + path + ": " + Quote(text.text));
            }
            TMP_Text tmp = go.GetComponent<TMP_Text>();
            if (tmp != null && tmp.enabled)
            {
                Console.WriteLine((tmp is TextMeshPro ? "world " + path + ScreenAt(cam, go) : "text " + path) + ": " + Quote(tmp.text));
            }
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null)
            {
                Console.WriteLine("world " + path + ScreenAt(cam, go) + ": " + Quote(mesh.text));
            }
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled)
            {
                Console.WriteLine("sprite " + path + ScreenAt(cam, go) + ": " + (sprite.sprite != null ? sprite.sprite.name : "none") + " " + sprite.color);
            }
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled)
            {
                Image image = go.GetComponent<Image>();
                Console.WriteLine("button " + path + " interactable=" + button.interactable + " clickable=" + (button.interactable && !Blocked(go.transform))
                    + (image != null ? " image=" + (image.sprite != null ? image.sprite.name : "none") + " " + image.color : ""));
            }
            Slider slider = go.GetComponent<Slider>();
            if (slider != null && slider.enabled)
            {
                Console.WriteLine("slider " + path + " value=" + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
            }
        }
        foreach (string label in EngineHost.GuiLabels)
        {
            Console.WriteLine("label " + Quote(label));
        }
    }

    private static string ScreenAt(Camera cam, GameObject go)
    {
        if (cam == null)
        {
            return string.Empty;
        }
        Vector3 p = cam.WorldToScreenPoint(go.transform.position);
        return string.Format(CultureInfo.InvariantCulture, " at ({0:0},{1:0})", p.x, p.y);
    }

    private static string Quote(string text)
    {
        return "\"" + (text ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n") + "\"";
    }

    /// <summary>Under a CanvasGroup with alpha 0 or a zero scale: present but not visible.</summary>
    private static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if ((group != null && group.alpha <= 0f) || t.localScale.x == 0f || t.localScale.y == 0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Under a CanvasGroup that is not interactable or does not block raycasts: clicks do not reach it.</summary>
    private static bool Blocked(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && (!group.interactable || !group.blocksRaycasts))
            {
                return true;
            }
        }
        return false;
    }
}
