// Stand-in for the Unity player: the person at the screen. Each command acts as a pointer or keyboard would, then runs frames until the game is idle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerConsole
{
    public const string Help =
        "Commands:\n" +
        "  show                 every visible text, field, toggle, dropdown and button, by path\n" +
        "  click X              press button X (or flip toggle X)\n" +
        "  type X TEXT          fill field X with TEXT\n" +
        "  toggle X             flip toggle X\n" +
        "  choose X N           pick option N (0 = first) of dropdown X, or drag slider X to N\n" +
        "  swipe left|right     drag the front card off to that side\n" +
        "  drag left|right      drag the front card toward that side and hold it there\n" +
        "  hover X              move the pointer over X\n" +
        "  key K...             hold keys for one frame, e.g. key LeftControl S\n" +
        "  wait SECONDS         let that much game time pass\n" +
        "  quit                 leave\n" +
        "X is an object's name, its path (A/B/C) or the text shown on it; put it in quotes when it has spaces and more follows.";

    readonly StringBuilder log = new StringBuilder();
    StringBuilder logged = new StringBuilder();
    GameObject hovered;
    string lastReply;
    // Info alerts hide again after two seconds, so each is told once, when it shows.
    readonly HashSet<AlertUtility> told = new HashSet<AlertUtility>();
    StringBuilder infos = new StringBuilder();

    public string Log { get { return log.ToString(); } }
    public bool Quit { get; private set; }

    public static PlayerConsole Start(string persistentDataPath)
    {
        UnityHost.Reset(persistentDataPath);
        GameSparks.Core.GSCloud.Reset();
        var c = new PlayerConsole();
        UnityHost.Logged += c.OnLogged;
        Scenes.Register();
        UnityHost.Start();
        UnityHost.RunUntilIdle();
        return c;
    }

    void OnLogged(string line)
    {
        log.AppendLine(line);
        logged.AppendLine(line);
    }

    // Runs a command and the frames after it; answers the command's own reply, then what was logged meanwhile.
    string Do(Func<string> command)
    {
        logged = new StringBuilder();
        infos = new StringBuilder();
        string reply;
        try
        {
            reply = command();
            TellInfos();
            for (int n = 0; n == 0 || (!UnityHost.Idle && n < 3000); n++)
            {
                UnityHost.RunUntilIdle(1);
                TellInfos();
            }
        }
        catch (Exception e)
        {
            // Unity would log it and go on; the first lines of the trace say where.
            reply = "Error: " + string.Join("\n", e.ToString().Split('\n').Take(6));
        }
        reply = Join(reply, infos.ToString().TrimEnd());
        lastReply = reply;
        return Join(reply, logged.ToString());
    }

    void Frame()
    {
        UnityHost.Frame();
        TellInfos();
    }

    void TellInfos()
    {
        foreach (var a in UnityEngine.Object.FindObjectsOfType<AlertUtility>())
            if (a.infoText != null && a.infoText.enabled && told.Add(a))
                infos.AppendLine("Info: " + Quote(a.infoText.text));
    }

    static string Join(string a, string b)
    {
        a = a ?? "";
        if (a.Length > 0 && b.Length > 0 && !a.EndsWith("\n"))
            a += "\n";
        return a + b;
    }

    public string Show() { return Do(ShowNow); }
    public string Click(string x) { return Do(() => ClickNow(x)); }
    public string Type(string x, string text) { return Do(() => TypeNow(x, text)); }
    public string Toggle(string x) { return Do(() => ToggleNow(x)); }
    public string Choose(string x, int n) { return Do(() => ChooseNow(x, n)); }
    public string Swipe(bool left) { return Do(() => SwipeNow(left, true)); }
    public string Drag(bool left) { return Do(() => SwipeNow(left, false)); }
    public string Hover(string x) { return Do(() => HoverNow(x)); }
    public string Key(params string[] keys) { return Do(() => KeyNow(keys)); }
    public string Wait(float seconds) { return Do(() => WaitNow(seconds)); }

    public string Run(string commandLine)
    {
        var words = Split(commandLine);
        if (words.Count == 0)
            return "";
        string cmd = words[0].ToLowerInvariant();
        var args = words.Skip(1).ToList();
        string rest = string.Join(" ", args);
        switch (cmd)
        {
            case "show":
                return Show();
            case "click":
                return args.Count == 0 ? "Usage: click X" : Click(rest);
            case "type":
                return args.Count == 0 ? "Usage: type X TEXT" : Type(args[0], string.Join(" ", args.Skip(1)));
            case "toggle":
                return args.Count == 0 ? "Usage: toggle X" : Toggle(rest);
            case "choose":
                int n;
                if (args.Count < 2 || !int.TryParse(args[args.Count - 1], out n))
                    return "Usage: choose X N";
                return Choose(string.Join(" ", args.Take(args.Count - 1)), n);
            case "swipe":
                if (rest != "left" && rest != "right")
                    return "Usage: swipe left|right";
                return Swipe(rest == "left");
            case "drag":
                if (rest != "left" && rest != "right")
                    return "Usage: drag left|right";
                return Drag(rest == "left");
            case "hover":
                return args.Count == 0 ? "Usage: hover X" : Hover(rest);
            case "key":
                return args.Count == 0 ? "Usage: key K... (e.g. key LeftControl S)" : Key(args.ToArray());
            case "wait":
                float s;
                if (args.Count != 1 || !float.TryParse(args[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s) || s < 0)
                    return "Usage: wait SECONDS";
                return Wait(s);
            case "quit":
            case "exit":
                Quit = true;
                return "Bye.";
            case "help":
            case "?":
                return Help;
            default:
                return "Unknown command '" + words[0] + "'. Type help for the commands.";
        }
    }

    // Runs a command line and answers only its own reply, without the log lines (the engine prints those as they come).
    public string Reply(string commandLine)
    {
        lastReply = null;
        string all = Run(commandLine);
        return lastReply ?? all;
    }

    // Words split at spaces; "double quotes" keep spaces inside one word.
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var w = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line ?? "")
        {
            if (ch == '"')
            {
                quoted = !quoted;
                any = true;
            }
            else if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (any)
                    words.Add(w.ToString());
                w.Clear();
                any = false;
            }
            else
            {
                w.Append(ch);
                any = true;
            }
        }
        if (any)
            words.Add(w.ToString());
        return words;
    }

    // ---- what is on screen ----

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static IEnumerable<GameObject> Visible()
    {
        foreach (var root in UnityHost.Roots.ToList())
            if (root != null && root.activeInHierarchy)
                foreach (var go in Walk(root.transform))
                    yield return go;
    }

    static IEnumerable<GameObject> Walk(Transform t)
    {
        yield return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            var c = t.GetChild(i);
            if (c.gameObject.activeSelf)
                foreach (var go in Walk(c))
                    yield return go;
        }
    }

    // The object that holds this one's caption (a button's, field's or dropdown's own texts are shown with it).
    static bool IsPartOfControl(GameObject go)
    {
        var p = go.transform.parent;
        return p != null && (p.GetComponent<Button>() != null || p.GetComponent<InputField>() != null || p.GetComponent<Dropdown>() != null || p.GetComponent<Toggle>() != null) && go.GetComponent<Selectable>() == null;
    }

    static string Quote(string s)
    {
        return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";
    }

    static string Caption(GameObject go)
    {
        var t = go.GetComponentInChildren<Text>();
        return t != null ? t.text : null;
    }

    // One line for a visible object worth showing, or null.
    static string Describe(GameObject go)
    {
        var s = go.GetComponent<Selectable>();
        string kind = s == null ? null : s is InputField ? "field" : s is Dropdown ? "dropdown" : s is UnityEngine.UI.Toggle ? "toggle" : s is Button ? "button" : s is Slider ? "slider" : null;
        if (kind != null)
        {
            string head = PathOf(go.transform) + " [" + kind + (s.interactable ? "" : ", disabled") + (go == EventSystem.current.currentSelectedGameObject ? ", selected" : "") + "]";
            string caption = Caption(go) != null ? " " + Quote(Caption(go)) : "";
            if (s is InputField f)
                return head + " " + Quote(f.text);
            if (s is Dropdown d)
                return head + " " + d.value + " " + Quote(d.options.Count > d.value ? d.options[d.value].text : "") + " of " + string.Join(", ", d.options.Select(o => o.text));
            if (s is UnityEngine.UI.Toggle t)
                return head + " " + (t.isOn ? "on" : "off") + caption;
            if (s is Slider sl)
                return head + " " + sl.value;
            return head + caption;
        }
        var text = go.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && !IsPartOfControl(go))
            return PathOf(go.transform) + " " + Quote(text.text);
        return null;
    }

    string ShowNow()
    {
        var lines = Visible().Select(Describe).Where(l => l != null).ToList();
        return lines.Count == 0 ? "(nothing shown)" : string.Join("\n", lines);
    }

    // The first visible object named x, at path x (or ending so), or showing the text x, among those that accept.
    static GameObject Find(string x, Func<GameObject, bool> accept)
    {
        var all = Visible().ToList();
        // An open alert stands in front of the screen, so its own buttons are found before those behind it.
        var alert = all.Where(go => go.GetComponentInParent<AlertUtility>() != null).ToList();
        return FindIn(alert, x, accept) ?? FindIn(all, x, accept);
    }

    static GameObject FindIn(List<GameObject> all, string x, Func<GameObject, bool> accept)
    {
        foreach (var exact in new[] { true, false })
        {
            var cmp = exact ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            foreach (var go in all)
            {
                if (!accept(go))
                    continue;
                string path = PathOf(go.transform);
                if (string.Equals(go.name, x, cmp) || string.Equals(path, x, cmp) || path.EndsWith("/" + x, cmp))
                    return go;
            }
            foreach (var go in all)
            {
                if (!accept(go))
                    continue;
                var f = go.GetComponent<InputField>();
                string shown = f != null ? f.text : Caption(go);
                if (shown != null && string.Equals(shown.Trim(), x.Trim(), cmp))
                    return go;
            }
        }
        return null;
    }

    static string NotFound(string x, string what)
    {
        return Find(x, go => true) != null
            ? "'" + x + "' is not " + what + "."
            : "No visible object '" + x + "'. Type show to see what is there.";
    }

    static void Send<T>(GameObject go, Action<T> call) where T : class
    {
        foreach (var b in go.GetComponents<MonoBehaviour>())
            if (b is T h && b.enabled)
                call(h);
    }

    static PointerEventData Pointer()
    {
        return new PointerEventData(EventSystem.current) { position = UnityHost.MousePosition };
    }

    /// <summary>
    /// Unlike Unity's EventSystem, which raycasts from the pointer and sends these events to the
    /// topmost target under it, passing them up to a parent that handles them, this sends pointer
    /// down, up and click straight to the found object alone, so nothing covering it can block the
    /// press.
    /// </summary>
    static void Press(GameObject go)
    {
        var data = Pointer();
        data.pointerPress = go;
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        if (go.GetComponent<Selectable>() != null)
            EventSystem.current.SetSelectedGameObject(go);
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
    }

    string ClickNow(string x)
    {
        var go = Find(x, g => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null);
        if (go == null)
            go = Find(x, g => g.GetComponents<MonoBehaviour>().Any(b => b is IPointerClickHandler));
        if (go == null)
            return NotFound(x, "a button");
        var s = go.GetComponent<Selectable>();
        if (s != null && !s.interactable)
            return "'" + x + "' is disabled.";
        Press(go);
        return "";
    }

    string TypeNow(string x, string text)
    {
        var go = Find(x, g => g.GetComponent<InputField>() != null);
        if (go == null)
            return NotFound(x, "a field");
        var f = go.GetComponent<InputField>();
        if (!f.interactable)
            return "'" + x + "' is disabled.";
        // A player in Unity types the text character by character and ends the edit by leaving the
        // field or pressing Return; here the whole text is set at once and onEndEdit is raised by
        // hand with it.
        EventSystem.current.SetSelectedGameObject(go);
        f.text = text;
        f.onEndEdit.Invoke(f.text);
        return "";
    }

    string ToggleNow(string x)
    {
        var go = Find(x, g => g.GetComponent<UnityEngine.UI.Toggle>() != null);
        if (go == null)
            return NotFound(x, "a toggle");
        var t = go.GetComponent<UnityEngine.UI.Toggle>();
        if (!t.interactable)
            return "'" + x + "' is disabled.";
        Press(go);
        return PathOf(go.transform) + " is " + (t.isOn ? "on" : "off");
    }

    string ChooseNow(string x, int n)
    {
        var go = Find(x, g => g.GetComponent<Dropdown>() != null);
        if (go == null)
            return SlideNow(x, n);
        var d = go.GetComponent<Dropdown>();
        if (!d.interactable)
            return "'" + x + "' is disabled.";
        if (n < 0 || n >= d.options.Count)
            return "'" + x + "' has options 0 to " + (d.options.Count - 1) + ".";
        EventSystem.current.SetSelectedGameObject(go);
        // In Unity a player opens the dropdown's list and clicks an item; here the list is never
        // opened and the value is set directly, as a script would set it.
        d.value = n;
        return PathOf(go.transform) + " shows " + Quote(d.options[d.value].text);
    }

    // A slider is dragged to the value N.
    string SlideNow(string x, int n)
    {
        var go = Find(x, g => g.GetComponent<Slider>() != null);
        if (go == null)
            return NotFound(x, "a dropdown or slider");
        var s = go.GetComponent<Slider>();
        if (!s.interactable)
            return "'" + x + "' is disabled.";
        EventSystem.current.SetSelectedGameObject(go);
        s.value = n;
        return PathOf(go.transform) + " is at " + s.value;
    }

    string HoverNow(string x)
    {
        var go = Find(x, g => g.GetComponents<MonoBehaviour>().Any(b => b is IPointerEnterHandler));
        if (go == null)
            go = Find(x, g => true);
        if (go == null)
            return NotFound(x, "there");
        var data = Pointer();
        if (hovered != null && hovered != go)
            Send<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
        if (hovered != go)
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        hovered = go;
        return "";
    }

    string KeyNow(string[] names)
    {
        var keys = new List<KeyCode>();
        foreach (var n in names)
        {
            KeyCode k;
            if (!Enum.TryParse(n, true, out k) || int.TryParse(n, out _))
            {
                if (n.Length == 1 && char.IsDigit(n[0]))
                    k = KeyCode.Alpha0 + (n[0] - '0');
                else
                    return "Unknown key '" + n + "' (names as in Unity's KeyCode, e.g. LeftControl, S, Tab, Return).";
            }
            keys.Add(k);
        }
        UnityHost.HoldKeys(keys.ToArray());
        Frame();
        return "";
    }

    string WaitNow(float seconds)
    {
        // Game time runs at a fixed 60 frames per second here, unlike Unity's varying frame time:
        // wait 2 runs 120 frames, and wait 0.01 rounds up to 1.
        for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++)
            Frame();
        return "";
    }

    // Without release the card is held past the highlight distance, short of a swipe's.
    string SwipeNow(bool left, bool release)
    {
        var cm = GameManager.Instance != null ? GameManager.Instance.cardManager : null;
        var card = cm != null ? cm.activeCardObject : null;
        if (card == null || !card.gameObject.activeInHierarchy)
            return "There is no card to swipe.";
        var go = card.gameObject;
        var follow = go.GetComponent<FollowFinger>();
        bool handled = go.GetComponents<MonoBehaviour>().Any(b => b is IDragHandler);
        var start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        UnityHost.MousePosition = start;
        var data = Pointer();
        data.pointerPress = go;
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
        // Unity sends a drag event each time the real pointer moves; here the pointer jumps 60
        // pixels a frame from the screen centre, so a swipe ends 480 pixels out after 8 steps, and
        // a held card stops 180 pixels out after 3.
        for (int i = 0; i <= (release ? 8 : 3); i++)
        {
            UnityHost.MousePosition = start + new Vector3((left ? -60f : 60f) * i, 0, 0);
            data = Pointer();
            if (handled)
                Send<IDragHandler>(go, h => h.OnDrag(data));
            else if (follow != null)
                follow.Drag();
            Frame();
        }
        if (!release)
            return "";
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
        if (!handled && follow != null)
        {
            follow.PointerUp();
            follow.OnDragEnd();
        }
        return "";
    }
}
