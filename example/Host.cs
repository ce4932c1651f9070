// Runs the typed commands of the README on frames of simulated time (each but wait adds 0.1 s, so
// that clicks take effect) and returns, echoed, the texts on screen that changed ("name: text"),
// what the game printed, and the sounds played ("sound: NAME").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Host drives a loaded scene from text commands and returns one block of text per call to Start or
/// Execute. It subscribes to AudioSource.Played when it is made, so each Host has to be disposed to
/// stop collecting sounds.
/// </summary>
public class Host : IDisposable
{
    /// <summary>
    /// Each Frames iteration passes FrameTime to Engine.Step. SettleTime is five of those steps
    /// (0.1 / 0.02), and most commands end with it.
    /// </summary>
    public const float FrameTime = 0.02f, SettleTime = 0.1f;

    readonly TextWriter echo;
    /// <summary>
    /// Holds the pointer data of objects pressed by "down" or "drag" and not yet released by "up".
    /// Later drag and up commands reuse its press position and dragging flag.
    /// </summary>
    readonly Dictionary<GameObject, PointerEventData> pressed = new();
    /// <summary>
    /// Maps each label printed at the last sample (with "#2", "#3" for repeats) to its text's
    /// instance id and value. Sample replaces the whole map on every frame.
    /// </summary>
    Dictionary<string, (int, string)> shown = new();
    /// <summary>
    /// Line appends only while this is not null, so a sound played outside Start or Execute adds
    /// nothing.
    /// </summary>
    StringBuilder output; // while a command runs
    /// <summary>
    /// The lower-cased first word of the running line. Pointer uses it to pick the action, and Send
    /// and Pointer put it in their messages.
    /// </summary>
    string command;

    /// <summary>
    /// Start passes this to Random.InitState before loading, so every Start begins from the same
    /// random state.
    /// </summary>
    public int Seed { get; set; } = 9; // for Random: a start near the middle of the map
    /// <summary>
    /// Only the "quit" command sets this.
    /// </summary>
    public bool QuitRequested { get; private set; }

    public Host(TextWriter echo = null)
    {
        this.echo = echo;
        // Dispose removes this same handler.
        AudioSource.Played += OnPlayed;
    }

    public void Dispose() => AudioSource.Played -= OnPlayed;

    void OnPlayed(AudioSource source, AudioClip clip)
    {
        // Clips that are null are skipped.
        if (clip != null) Line("sound: " + clip.name);
    }

    /// <summary>
    /// Clearing shown makes the first Sample print every visible text as new. The scene then runs
    /// for SettleTime, which is 5 frames.
    /// </summary>
    public string Start(string scene) => Capture(() =>
    {
        Input.ResetInputAxes();
        pressed.Clear();
        shown.Clear();
        UnityEngine.Random.InitState(Seed);
        Engine.LoadScene(scene);
        Frames(SettleTime);
    });

    /// <summary>
    /// A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps. So "
    /// tap   b_play " gives ["tap", "b_play"], and a blank line gives an empty array, which Run
    /// ignores.
    /// </summary>
    public string Execute(string line) => Capture(() => Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));

    string Capture(Action action)
    {
        output = new StringBuilder();
        // Console.Out and Console.Error both go to one LineWriter, so what the game prints is
        // interleaved with Host's own lines in the order they happen.
        TextWriter savedOut = Console.Out, savedError = Console.Error;
        LineWriter capture = new(Line);
        Console.SetOut(capture);
        Console.SetError(capture);
        // An exception from the action is written into the output instead of being thrown, so one
        // bad command does not end the caller's read loop.
        try { action(); }
        catch (Exception e) { Line("error: " + e); }
        // Flushing emits a last line that has no newline before the console is restored.
        capture.Flush();
        Console.SetOut(savedOut);
        Console.SetError(savedError);
        string text = output.ToString();
        output = null;
        echo?.Write(text);
        echo?.Flush();
        return text;
    }

    void Run(string[] p)
    {
        if (p.Length == 0) return;
        // Commands are matched in lower case, so "TAP" works; messages still quote p[0] as typed.
        command = p[0].ToLowerInvariant();
        float a = 0f, b = 0f;
        KeyCode key = default;
        // Holds when there are exactly three words and the third is a float; b keeps that value
        // for hold and mouse. For "hold W 0.5", two is true and b = 0.5.
        bool two = p.Length == 3 && TryFloat(p[2], out b);
        switch (command)
        {
            case "tap": case "down": case "up": case "drag": Pointer(p); break;
            // The name is every word after "look" joined by single spaces. A bare "look" gives an
            // empty name, which Look rejects.
            case "look": Look(string.Join(" ", p, 1, p.Length - 1)); break;
            case "quit": QuitRequested = true; break;
            case "key":
                // With two words, an unknown key name gets its own message; any other word count
                // gets the usage line. A valid key runs Hold(0.02, 0.02): one frame down, one
                // frame up, then five settle frames.
                if (p.Length == 2 && !TryKey(p[1], out key)) Line("key: no KeyCode named " + p[1]);
                else if (Ok(p.Length == 2, "usage: key K")) Key(key, FrameTime, FrameTime);
                break;
            case "hold":
                // Math.Max makes even "hold W 0" keep the key down for one frame. With a pause of
                // 0, Frames runs nothing between the release and the settle.
                if (Ok(two && TryKey(p[1], out key) && b >= 0f, "usage: hold K SECONDS")) Key(key, Math.Max(b, FrameTime), 0f);
                break;
            case "mouse":
                // p[1] is parsed only when two is already true, because && short-circuits. The
                // axes are held for one frame and then set back to zero.
                if (Ok(two && TryFloat(p[1], out a), "usage: mouse DX DY")) Hold(() => Mouse(a, b), () => Mouse(0f, 0f), FrameTime, 0f);
                break;
            case "wait":
                // "wait 0" runs no frame at all.
                if (Ok(p.Length == 2 && TryFloat(p[1], out a) && a >= 0f, "usage: wait SECONDS")) Frames(a);
                break;
            default: Line("unknown command: " + p[0]); break;
        }
    }

    // Says the line unless ok.
    bool Ok(bool ok, string line)
    {
        if (!ok) Line(line);
        return ok;
    }

    // Down for seconds, then up for pause and 0.1 s.
    void Hold(Action down, Action up, float seconds, float pause)
    {
        down();
        Frames(seconds);
        up();
        Frames(pause);
        // The settle runs even when pause is 0, so every key or mouse command ends with at least
        // five frames after the release.
        Frames(SettleTime);
    }

    void Key(KeyCode key, float seconds, float pause) => Hold(() => Input.PressKey(key), () => Input.ReleaseKey(key), seconds, pause);

    static void Mouse(float x, float y)
    {
        // "Mouse X" and "Mouse Y" are the axis names of Unity's default input setup.
        Input.SetAxis("Mouse X", x);
        Input.SetAxis("Mouse Y", y);
    }

    // On the Nth active object of that name. tap clicks its Button, else sends a click up the
    // hierarchy; drag presses (unless held), begins a drag, drags to (X, Y) from the press.
    void Pointer(string[] p)
    {
        float x = 0f, y = 0f;
        int n = 1, end = p.Length;
        bool drag = command == "drag";
        // A drag needs at least NAME X Y after the command, which is four words; X and Y come from
        // the last two words.
        if (drag && !Ok(end >= 4 && TryFloat(p[^2], out x) && TryFloat(p[^1], out y), "usage: drag NAME X Y")) return;
        // For drag, the last two words are offsets, so there is no N. For the other commands, a
        // trailing integer is N only if a name word comes before it: "tap b_play 2" gives n = 2,
        // but "tap 2" looks for an object named "2". A failed TryParse sets n to 0, which is why
        // the last branch resets it to 1.
        if (drag) end -= 2;
        else if (end > 2 && int.TryParse(p[^1], NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) end--;
        else n = 1;
        // Names may contain spaces: "tap Wooden wall" looks up "Wooden wall" with n = 1.
        string name = string.Join(" ", p, 1, end - 1);
        List<GameObject> found = FindAll(name);
        if (!Ok(name.Length > 0, "usage: " + command + " NAME [N]")) return;
        // n must lie in 1..found.Count; the message tells "none" apart from "too few".
        if (!Ok(n >= 1 && n <= found.Count, command + (found.Count == 0 ? ": no active object named " : ": only " + found.Count + " active object(s) named ") + name))
            return;
        GameObject go = found[n - 1];
        // && binds tighter than ||, so "down" always presses and replaces any earlier press data.
        // "drag" presses only an object that is not already pressed.
        if (command == "down" || drag && !pressed.ContainsKey(go))
            Send(go, pressed[go] = NewPointer(go), ExecuteEvents.pointerDownHandler, "a pointer down");
        // tap, and an "up" with no earlier press, get fresh pointer data at the object's position.
        PointerEventData data = pressed.GetValueOrDefault(go) ?? NewPointer(go);
        if (command == "up")
        {
            // The press is forgotten first, then the up is sent, and a drag that was begun is
            // ended after the up.
            pressed.Remove(go);
            Send(go, data, ExecuteEvents.pointerUpHandler, "a pointer up");
            if (data.dragging)
            {
                data.dragging = false;
                Send(go, data, ExecuteEvents.endDragHandler, null);
            }
        }
        else if (drag)
        {
            if (!data.dragging)
            {
                data.dragging = true;
                Send(go, data, ExecuteEvents.beginDragHandler, null);
            }
            // The target is relative to the press, not to the last drag. "drag X 10 0" then "drag
            // X 20 0" ends at press + (20, 0), with a delta of (10, 0) on the second step.
            Vector2 to = data.pressPosition + new Vector2(x, y);
            data.delta = to - data.position;
            data.position = to;
            Send(go, data, ExecuteEvents.dragHandler, "a drag");
        }
        else if (command == "tap")
        {
            Button button = go.GetComponent<Button>();
            // Objects with a Button go through Button.Press, and a false result prints "not
            // interactable". Objects without one get a pointer click sent up the hierarchy.
            if (button == null) Send(go, NewPointer(go), ExecuteEvents.pointerClickHandler, "a click");
            else if (!Click(button)) Line("tap " + name + ": not interactable");
        }
        // Every pointer command that gets this far ends with five settle frames.
        Frames(SettleTime);
    }

    static PointerEventData NewPointer(GameObject go)
    {
        // The transform's world x and y serve as the pointer's screen position.
        Vector2 at = new(go.transform.position.x, go.transform.position.y);
        return new() { position = at, pressPosition = at };
    }

    void Send<T>(GameObject go, PointerEventData data, ExecuteEvents.EventFunction<T> f, string what) where T : IEventSystemHandler
    {
        // ExecuteHierarchy returns null when nothing from the object upward handles the event.
        // Begin-drag and end-drag pass no description, so they never report that.
        if (ExecuteEvents.ExecuteHierarchy(go, data, f) == null && what != null) Line(command + " " + go.name + ": nothing there takes " + what);
    }

    // An exception in a listener is logged and the game goes on, as in Unity.
    static bool Click(Button button)
    {
        try { return button.Press(); }
        catch (Exception e) { Debug.LogException(e); }
        // When Press throws, the result counts as true, so no "not interactable" line is added.
        return true;
    }

    // Faces the nearest active object whose name starts so (spawned ones have a suffix).
    void Look(string name)
    {
        MainController main = MainController.Instance;
        if (!Ok(name.Length > 0, "usage: look NAME") || !Ok(main != null && main.player != null && main.CameraFPS != null, "look: there is no player in this scene"))
            return;
        // The body turns only about y, and the camera only pitches, so the two rotations together
        // aim the view.
        Transform body = main.player.transform, eye = main.CameraFPS.transform;
        (GameObject go, Vector3 point, float distance) best = (null, Vector3.zero, float.PositiveInfinity);
        foreach (GameObject go in ActiveObjects())
        {
            bool player = false;
            // Walks up the parents so that the player and everything under it, the camera
            // included, are never chosen.
            for (Transform t = go.transform; t != null; t = t.parent) player |= t == body;
            // UI objects are skipped because they have a RectTransform.
            if (player || go.transform is RectTransform || !go.name.StartsWith(name, StringComparison.OrdinalIgnoreCase)) continue;
            // Aims at the centre of the first enabled collider's bounds, or at the transform
            // position when there is none.
            Vector3 point = go.GetComponents<Collider>().FirstOrDefault(c => c.enabled) is Collider box ? box.bounds.center : go.transform.position;
            float distance = Vector3.Distance(eye.position, point);
            // Strict < keeps the earlier object on a tie, in ActiveObjects' depth-first order.
            if (distance < best.distance) best = (go, point, distance);
        }
        if (!Ok(best.go != null, "look: no active object named " + name)) return;
        Vector3 d = best.point - eye.position;
        // For d = (3, 0, 4): flat = 5, yaw = atan2(3, 4) ≈ 36.87°, pitch = 0. When the target is
        // straight above or below, flat is under 1e-4, so the yaw is left as it was.
        float flat = Mathf.Sqrt(d.x * d.x + d.z * d.z);
        if (flat > 1e-4f) body.rotation = Quaternion.Euler(0f, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
        // Pitch is the negated elevation, because a positive rotation about x tilts the view down.
        eye.localRotation = Quaternion.Euler(-Mathf.Atan2(d.y, flat) * Mathf.Rad2Deg, 0f, 0f);
        Line("look: " + best.go.name + " at " + best.distance.ToString("0.##", CultureInfo.InvariantCulture) + " m");
        Frames(SettleTime);
    }

    public void Frames(float seconds)
    {
        // Rounds seconds to whole frames, with at least one frame for any positive time. 0.05 /
        // 0.02 = 2.5 rounds to 2 (Math.Round rounds halves to even), 0.005 rounds to 0 but still
        // runs 1 frame, and 0 runs none.
        int count = (int)Math.Round(seconds / FrameTime);
        for (int i = 0; i < Math.Max(count, seconds > 0f ? 1 : 0); i++)
        {
            Engine.Step(FrameTime);
            // Sampling after every step means a text that shows for a single frame is still
            // printed.
            Sample();
        }
    }

    // Prints the texts that show (active, enabled, not empty nor transparent) and are new or changed.
    void Sample()
    {
        List<(string label, int id, string value)> texts = new();
        void Collect(Transform t, float alpha)
        {
            if (!t.gameObject.activeInHierarchy) return;
            // Enabled CanvasGroups multiply down the tree. A group at 0.5 above a group at 0 gives
            // 0, and the whole subtree is skipped.
            foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                if (group.enabled) alpha *= group.alpha;
            if (alpha <= 0.001f) return;
            foreach (Text text in t.GetComponents<Text>())
                if (text.enabled && text.color.a * alpha > 0.001f && text.text.Length > 0) texts.Add(Show(text));
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), alpha);
        }
        foreach (GameObject root in Engine.RootObjects())
            if (root.activeInHierarchy) Collect(root.transform, 1f);
        Dictionary<string, int> seen = new();
        Dictionary<string, (int, string)> now = new();
        foreach ((string label, int id, string value) in texts)
        {
            // Repeated labels are numbered in visiting order, so the second "count" becomes
            // "count#2".
            int count = seen[label] = seen.GetValueOrDefault(label) + 1;
            string key = count > 1 ? label + "#" + count : label;
            // A line prints when a key is new or its id or value changed. A different Text object
            // taking the same key with the same value prints again, and texts that disappear print
            // nothing.
            if (!shown.TryGetValue(key, out var before) || before != (id, value)) Line(key + ": " + value);
            now[key] = (id, value);
        }
        // The map is replaced wholesale, so a text that is hidden and shown again prints again.
        shown = now;
    }

    // The label is the object's name, or in an inventory, loot or recipe row, the list's and the
    // item's; line breaks print as " | ", and " [red]" marks a red text or recipe row.
    static (string, int, string) Show(Text text)
    {
        // GetComponentInParent looks at the text's own object and then its ancestors.
        ItemInventar row = text.GetComponentInParent<ItemInventar>();
        ItemCraft recipe = text.GetComponentInParent<ItemCraft>();
        MainController main = MainController.Instance;
        List<SceneObject> list = main == null || main.sceneObjectCollection == null ? null : main.sceneObjectCollection.SoList;
        string label = text.gameObject.name;
        // Only the row's CountText is relabelled, and only for an id in 1..SoList.Count-1 with an
        // entry. A count in a row with id 1 under "inventar_list" is labelled
        // "inventar_list/Wood".
        if (row != null && row.CountText == text && row.transform.parent != null && list != null && row.id > 0 && row.id < list.Count && list[row.id] != null)
            label = row.transform.parent.name + "/" + list[row.id].name;
        else if (recipe != null && recipe.craftInstruction != null && recipe.craftInstruction.soCraft != null && recipe.transform.parent != null)
            label = recipe.transform.parent.name + "/" + recipe.craftInstruction.soCraft.name;
        // Counts as red only when red is above 0.9 and both green and blue are below 0.1.
        static bool Red(Color c) => c.r > 0.9f && c.g < 0.1f && c.b < 0.1f;
        bool red = Red(text.color) || recipe != null && recipe.craftInstruction != null && recipe.backImage != null && Red(recipe.backImage.color);
        // The instance id lets Sample tell same-label texts apart. "\r" is dropped, so "Wood\r\n3"
        // prints as "Wood | 3".
        return (label, text.GetInstanceID(), text.text.Replace("\r", "").Replace("\n", " | ") + (red ? " [red]" : ""));
    }

    // Every active object of the current scene, depth first in child order.
    public static List<GameObject> ActiveObjects()
    {
        List<GameObject> list = new();
        void Add(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Add(t.GetChild(i));
        }
        foreach (GameObject root in Engine.RootObjects())
            if (root.activeInHierarchy) Add(root.transform);
        return list;
    }

    // The active objects of that name; Find: the Nth (from 1) or null.
    public static List<GameObject> FindAll(string name) => ActiveObjects().FindAll(go => go.name == name);

    /// <summary>
    /// ElementAtOrDefault gives null when n is past the end or below 1.
    /// </summary>
    public static GameObject Find(string name, int n = 1) => FindAll(name).ElementAtOrDefault(n - 1);

    void Line(string line) => output?.Append(line).Append('\n');

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale; NumberStyles.Float also
    /// accepts a sign and an exponent.
    /// </summary>
    static bool TryFloat(string s, out float value) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>
    /// A single digit maps to its Alpha key, so "1" means Alpha1, and matching ignores case.
    /// IsDefined rejects bare numbers such as "999", which Enum.TryParse would otherwise accept.
    /// </summary>
    static bool TryKey(string s, out KeyCode key) =>
        Enum.TryParse(s.Length == 1 && char.IsDigit(s[0]) ? "Alpha" + s : s, true, out key) && Enum.IsDefined(key);

    // Hands what the game writes to the console on to the output, a line at a time.
    sealed class LineWriter(Action<string> sink) : TextWriter
    {
        readonly StringBuilder pending = new();

        public override Encoding Encoding => Encoding.UTF8;

        /// <summary>
        /// Only Write(char) is overridden; TextWriter's string and array writes come down to it.
        /// </summary>
        public override void Write(char c)
        {
            if (c != '\n') pending.Append(c);
            else
            {
                // The trailing "\r" of a CRLF line end is dropped.
                sink(pending.ToString().TrimEnd('\r'));
                pending.Clear();
            }
        }

        public override void Flush()
        {
            // Passes on a partial last line that has no newline.
            if (pending.Length > 0) sink(pending.ToString());
            pending.Clear();
        }
    }
}
