/*
 * Drives the game from text commands. Execute splits a line into a verb and its argument, turns it
 * into touches, pointer events, key presses or typing, and then lets the loop run. Target resolves
 * object names, optionally as NAME#N through the depth-first Tree walk. BlankButton builds a
 * throwaway button object. Tap, Drag and Pinch set touches on Input, send pointer events through
 * EventSystem.current and call EngineLoop.Step between phases. Describe prints the active
 * hierarchy, and Set writes a field by reflection. Program calls Boot once, which fills the scene
 * and prefab tables and loads "Boot", before any line reaches Execute.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part (scene and prefab tables, frames, a player's input) and
/// nothing of the game's logic. Each command is something the engine would get from a player.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Printed at start-up and again for any unknown verb.
    /// </summary>
    public const string Help =
        "tap TARGET[#N] | button ID_OR_NAME | drag TARGET[#N]|screen DX DY [SECONDS] | swipe left|right|up|down [TARGET] | " +
        "pinch DELTA | key KEYCODE | type TEXT | focus on|off | wait SECONDS | scene | quit";

    /// <summary>
    /// Reset comes first, and Register must fill SceneLoader.Scenes before Load("Boot") looks that
    /// row up.
    /// </summary>
    public static void Boot(string dataDir)
    {
        EngineLoop.Reset();
        Application.SetDataPath(dataDir);
        HostTables.Register();
        SceneLoader.Load("Boot");
        EngineLoop.Run(3f);
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Execute(string line)
    {
        // The count of 2 keeps the argument whole. For example, "drag Panel#2 10 -5" gives the
        // verb "drag" and the argument "Panel#2 10 -5", which args then splits into three words.
        string[] a = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and keeps the session going.
        if (a.Length == 0) return true;
        string arg = a.Length > 1 ? a[1].Trim() : "";
        string[] args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a[0].ToLowerInvariant())
        {
            // Returning false is what makes Program leave its read loop.
            case "quit": EngineLoop.Quit(); return false;
            // Wait and scene return directly, so they skip the shared Run(0.5f) that follows the
            // verbs that break.
            case "wait": EngineLoop.Run(float.Parse(arg)); return true;
            case "scene": Console.Write(Describe()); return true;
            // The key name is matched ignoring case. An unknown name throws, and Program reports
            // it as a failed command.
            case "key": Input.PressKey(Enum.Parse<KeyCode>(arg, true)); break;
            // Any argument other than exactly "on" broadcasts false.
            case "focus": EngineLoop.Broadcast("OnApplicationFocus", arg == "on"); break;
            case "tap": Tap(Target(arg)); break;
            // A fresh object is built for every button command and destroyed after the tap.
            case "button": Tap(BlankButton(arg), true); break;
            case "type":
                var field = UnityEngine.Object.FindObjectOfType<InputField>();
                // Typing goes to whichever InputField FindObjectOfType returns.
                if (field == null) Console.WriteLine("no input field is open"); else field.SimulateTyping(arg);
                break;
            case "drag":
                Vector2 delta = new Vector2(float.Parse(args[1]), float.Parse(args[2]));
                // The word "screen" drags with no target, so only Input touches move. Without DX
                // and DY, args[1] or args[2] throws.
                Drag(args[0] == "screen" ? null : Target(args[0]), delta, args.Length > 3 ? float.Parse(args[3]) : 0.5f);
                break;
            case "swipe":
                // Any word other than left, right or up counts as down. The swipe covers 300
                // pixels in 0.1 seconds.
                Vector2 dir = args[0] == "left" ? Vector2.left : args[0] == "right" ? Vector2.right : args[0] == "up" ? Vector2.up : Vector2.down;
                Drag(args.Length > 1 ? Target(args[1]) : null, dir * 300f, 0.1f);
                break;
            case "pinch": Pinch(float.Parse(arg)); break;
            // An unknown verb prints help and skips the loop run.
            default: Console.WriteLine("commands: " + Help); return true;
        }
        EngineLoop.Run(0.5f);
        return true;
    }

    /// <summary>
    /// Without a usable #N suffix ('#' first, a non-number, or N ≤ 0), the whole string goes to
    /// GameObject.Find. For example, "Button#2" returns the second active object named or pathed
    /// "Button".
    /// </summary>
    static GameObject Target(string nameOrPath)
    {
        // NAME#N (or PATH#N): the Nth, from 1, of the live objects of that name or path, in scene order.
        int hash = nameOrPath.LastIndexOf('#');
        if (hash > 0 && int.TryParse(nameOrPath.Substring(hash + 1), out int n) && n > 0)
        {
            // Removing the leading slash lets "/Root/Child#1" match paths built from bare root
            // names.
            string key = nameOrPath.Substring(0, hash).TrimStart('/');
            // Only active roots are searched. A match can be either the full path or the bare
            // object name.
            var all = SceneLoader.RootObjects.Where(r => r.activeSelf).SelectMany(r => Tree(r.transform, r.name))
                .Where(e => e.path == key || e.t.name == key).ToList();
            // The error message carries the number of matches that were found.
            if (n > all.Count) throw new ArgumentException(all.Count + " objects named " + key);
            return all[n - 1].t.gameObject;
        }
        GameObject go = GameObject.Find(nameOrPath);
        if (go == null) throw new ArgumentException("no object named " + nameOrPath);
        return go;
    }

    /// <summary>
    /// Walks depth-first in pre-order, so each parent comes before its children in child-index
    /// order. Inactive children are skipped together with their whole subtree.
    /// </summary>
    static System.Collections.Generic.IEnumerable<(Transform t, string path)> Tree(Transform t, string path)
    {
        yield return (t, path);
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf)
                foreach (var e in Tree(t.GetChild(i), path + "/" + t.GetChild(i).name)) yield return e;
    }

    /// <summary>The missing scene's button: a blank object with the game's button view.</summary>
    static GameObject BlankButton(string idOrName)
    {
        var go = new GameObject(idOrName);
        var view = go.AddComponent<TallenorUIButtonView>();
        // The id is parsed case-sensitively. Any name that is not an id is kept as buttonName.
        if (Enum.TryParse(idOrName, out TallenorUIButtonId id)) view.buttonId = id;
        else view.buttonName = idOrName;
        // While a modal is open the button stands where the modal holds its buttons.
        GameObject modal = SceneLoader.RootObjects.LastOrDefault(r => r != go && EventSystem.InputFilter != null && EventSystem.InputFilter(r));
        if (modal != null) go.transform.SetParent(modal.transform, false);
        return go;
    }

    public static Vector2 ScreenPos(GameObject go)
    {
        // Without an object or a main camera, this returns the screen centre, for example (540,
        // 960) on a 1080×1920 screen.
        if (go == null || Camera.main == null) return new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
        // Clamping keeps off-screen objects at the screen edge.
        return new Vector2(Mathf.Clamp(p.x, 0, Screen.width), Mathf.Clamp(p.y, 0, Screen.height));
    }

    /// <summary>
    /// Press, step, release, then Up and Click, then another step. The object is destroyed only
    /// after handlers have had that second step.
    /// </summary>
    static void Tap(GameObject go, bool destroyAfter = false)
    {
        Vector2 p = ScreenPos(go);
        Input.SetTouches(p);
        EventSystem.current.Send(go, PointerEvent.Down, p);
        EngineLoop.Step();
        Input.SetTouches();
        EventSystem.current.Send(go, PointerEvent.Up, p);
        EventSystem.current.Send(go, PointerEvent.Click, p);
        EngineLoop.Step();
        if (destroyAfter) UnityEngine.Object.Destroy(go);
    }

    static void Drag(GameObject go, Vector2 delta, float seconds)
    {
        // At least 2 frames. If FixedStep were 0.02, a swipe's 0.1 seconds would give 5 frames,
        // each moving 300/5 = 60 pixels.
        int frames = Math.Max(2, (int)(seconds / EngineLoop.FixedStep));
        Vector2 p = ScreenPos(go), step = delta / frames;
        Input.SetTouches(p);
        if (go != null) EventSystem.current.Send(go, PointerEvent.Down, p);
        EngineLoop.Step();
        // BeginDrag is sent only after one step with the touch held down.
        if (go != null) EventSystem.current.Send(go, PointerEvent.BeginDrag, p);
        for (int i = 0; i < frames; i++)
        {
            p += step;
            Input.SetTouches(p);
            if (go != null) EventSystem.current.Send(go, PointerEvent.Drag, p, step);
            EngineLoop.Step();
        }
        // Touches are cleared before EndDrag and Up are sent.
        Input.SetTouches();
        if (go != null)
        {
            EventSystem.current.Send(go, PointerEvent.EndDrag, p);
            EventSystem.current.Send(go, PointerEvent.Up, p);
        }
        EngineLoop.Step();
    }

    /// <summary>
    /// Two touches sit symmetric about the screen centre, starting 200 pixels apart, over 11 frames
    /// (i = 0 to 10). The gap grows by delta in total, so a delta of 100 takes it from 200 to 300,
    /// and a negative delta narrows it.
    /// </summary>
    static void Pinch(float delta)
    {
        Vector2 c = new Vector2(Screen.width / 2f, Screen.height / 2f);
        const int frames = 10;
        for (int i = 0; i <= frames; i++)
        {
            float half = 100f + delta * i / frames / 2f;
            Input.SetTouches(c - new Vector2(half, 0), c + new Vector2(half, 0));
            EngineLoop.Step();
        }
        Input.SetTouches();
        EngineLoop.Step();
    }

    /// <summary>The current scene and its live objects with their components.</summary>
    public static string Describe()
    {
        var sb = new StringBuilder("scene " + SceneLoader.CurrentScene + "\n");
        foreach (GameObject root in SceneLoader.RootObjects) Describe(root.transform, 1, sb);
        return sb.ToString();
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        // Returning here also hides the whole subtree of an inactive object.
        if (!t.gameObject.activeSelf) return;
        var views = t.GetComponents<MonoBehaviour>().Select(c => c.GetType().Name);
        // Two spaces of indent per depth, so roots, at depth 1, get two spaces.
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        if (views.Any()) sb.Append(" [").Append(string.Join(", ", views)).Append(']');
        Text text = t.GetComponents<Text>().FirstOrDefault();
        // Only the first Text component is shown, and only if its text is not empty.
        if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text).Append('"');
        sb.Append('\n');
        for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), depth + 1, sb);
    }

    /// <summary>Sets a serialized field the missing scene would have set.</summary>
    public static void Set(object component, string field, object value)
    {
        // Finds public or non-public instance fields. If the name is not found, GetField returns
        // null and SetValue throws.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }
}
