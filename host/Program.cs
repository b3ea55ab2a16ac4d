// The start (host/): does the host's part, Unity not being here. It loads the scene that SceneBuilder builds, runs the
// frames, and takes one typed command a line for each thing a player does; after each one it prints a status line.
// The end of input saves PlayerPrefs and quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the scene from text commands. Main builds and steps it, Run dispatches one command, Click
/// finds and calls button handlers by reflection, and Show and Status print what is on screen and
/// the game's state.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed as is by the help command. The status fields it lists follow the order in which
    /// Status builds its line.
    /// </summary>
    const string Help =
@"commands (one a line):
  wait S                     run S seconds of game frames
  press | release            touch the screen / let go (hold near a sling point to swing round it)
  click OBJECT METHOD [ARG]  press a button: call METHOD (0 or 1 argument) on OBJECT, as its onClick would
                             (OBJECT: a name from 'show', 'Parent/Name' or 'Name#2' when several show)
  pause | resume             the phone sends the game to the background / brings it back
  show                       what is on screen, the GUI labels, then the status line
  help                       this text
status: t=game time, state, game type, stage, score, gems, turns laid, car position, heading (degrees, 90 = up the
screen, 0 = right), and the tags of what the car's box overlaps (SlingPoint(far): not yet in the car's reach).";

    public static int Main()
    {
        // The builder is handed to Engine before the first scene is loaded.
        Engine.SceneBuilder = SceneBuilder.Build;
        Engine.LoadFirstScene();
        // Three frames run before the first status line, so it shows the scene after it has
        // stepped rather than the moment it loaded.
        Frames(3);
        Console.WriteLine(Status());
        // When input comes from a file or pipe, each command is echoed with "> " so the transcript
        // shows which command led to each status line.
        bool echo = Console.IsInputRedirected;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped with no echo and no status line,
            // so command scripts can carry comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (echo) Console.WriteLine("> " + line);
            try
            {
                // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of
                // it, so "wait   2" gives ["wait","2"]. The trimmed line is non-empty here, so
                // a[0] always exists.
                Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // Errors thrown inside a method called through reflection arrive wrapped in
                // TargetInvocationException; unwrapping prints the method's own error. Every
                // exception is caught, so a bad command never ends the loop and the status line
                // still prints.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("error: " + e);
            }
            Console.WriteLine(Status());
        }
        // Reached only when ReadLine returns null at the end of input; PlayerPrefs are saved once,
        // here.
        PlayerPrefs.Save();
        return 0;
    }

    public static void Frames(int n)
    {
        // One Engine.Step per frame; n of zero or less runs nothing.
        for (int i = 0; i < n; i++) Engine.Step();
    }

    /// <summary>
    /// Command names are matched case-insensitively; a[0] must exist, which Main ensures.
    /// </summary>
    public static void Run(params string[] a)
    {
        switch (a[0].ToLowerInvariant())
        {
            case "wait":
                // Seconds are parsed with the invariant culture, so "0.5" works whatever the
                // system locale. A missing, unparsable or negative value prints usage and runs no
                // frames.
                if (a.Length < 2 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) || s < 0f)
                    Console.WriteLine("usage: wait SECONDS");
                else Engine.Run(s);
                break;
            // Each input command runs one frame, so its effect already shows in the status line
            // printed after it.
            case "press": Input.Press(); Frames(1); break;
            case "release": Input.Release(); Frames(1); break;
            // pause and resume send OnApplicationPause(true/false) to the scene's objects, as when
            // a phone moves the app to and from the background.
            case "pause": Engine.SendToAll("OnApplicationPause", true); Frames(1); break;
            case "resume": Engine.SendToAll("OnApplicationPause", false); Frames(1); break;
            case "click":
                if (a.Length < 3) Console.WriteLine("usage: click OBJECT METHOD [ARG]");
                else if (Click(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null)) Frames(1);
                break;
            case "show": Show(); break;
            case "help": Console.WriteLine(Help); break;
            default: Console.WriteLine("unknown command '" + a[0] + "' (try help)"); break;
        }
    }

    // ---- click ---------------------------------------------------------------------------------------------------

    static GameObject Canvas => Engine.Objects.FirstOrDefault(o => o.name == "Canvas" && o.transform.parent == null);

    /// <summary>
    /// The full path from the root, such as "Canvas/HomeMenu/Play".
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>
    /// With a slash, the name must match a whole-segment suffix of the path. The leading "/" makes
    /// "HomeMenu/Play" match "Canvas/HomeMenu/Play" but not "Canvas/MyHomeMenu/Play". Without a
    /// slash, the object's own name must match exactly.
    /// </summary>
    static bool Named(GameObject go, string name) => name.Contains("/") ? ("/" + Path(go.transform)).EndsWith("/" + name) : go.name == name;

    public static bool Click(string target, string method, string arg = null)
    {
        // "Car#2" becomes target "Car", index 2. The # must come after the first character and be
        // followed by an integer. The else branch puts index back to 1, because a failed
        // int.TryParse leaves it 0.
        int index = 1, hash = target.LastIndexOf('#');
        if (hash > 0 && int.TryParse(target.Substring(hash + 1), out index)) target = target.Substring(0, hash);
        else index = 1;
        List<GameObject> all = Engine.Objects.Where(o => Named(o, target)).ToList();
        Transform canvas = Canvas != null ? Canvas.transform : null;
        // Active matches are sorted with those under the root Canvas first. OrderBy is stable, so
        // within each group they keep Engine.Objects order.
        List<GameObject> active = all.Where(o => o.activeInHierarchy).OrderBy(o => o.transform.IsChildOf(canvas) ? 0 : 1).ToList();
        // Checks run in this order: no such name, none active, index out of range, not
        // interactable. Each one prints a refusal and returns false, so Run steps no frame.
        if (all.Count == 0) return Refuse("no object named '" + target + "'");
        if (active.Count == 0) return Refuse("'" + target + "' is not on screen (not active)");
        if (index < 1 || index > active.Count) return Refuse("'" + target + "#" + index + "': only " + active.Count + " on screen");
        GameObject go = active[index - 1];
        Button button = go.GetComponent<Button>();
        // Only a Button's interactable flag is checked; an object without a Button can still be
        // clicked.
        if (button != null && !button.interactable) return Refuse("'" + target + "' is not interactable");

        // The method is looked for on the object's components, then up its parents (where a button's target usually is).
        for (Transform t = go.transform; t != null; t = t.parent)
            foreach (Component c in t.gameObject.Components)
                if (c != null && Invoke(c, method, arg, out bool done)) return done;
        // Used only when no component had a fitting method. The argument must parse as a bool;
        // bool.TryParse accepts "true" or "false" in any case.
        if (method == "SetActive" && arg != null && bool.TryParse(arg, out bool on))
        {
            go.SetActive(on);
            return true;
        }
        return Refuse("no public method " + method + "(" + (arg == null ? "" : "1 argument") + ") on '" + target + "' or above it");
    }

    static bool Refuse(string why)
    {
        Console.WriteLine("refused: " + why);
        return false;
    }

    /// <summary>
    /// The return value and done are both true only after a method was actually called.
    /// </summary>
    static bool Invoke(object target, string method, string arg, out bool done)
    {
        done = false;
        int given = arg == null ? 0 : 1;
        foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
        {
            ParameterInfo[] ps = m.GetParameters();
            // A method fits when its name matches, it has a parameter for each given argument, and
            // every parameter past those is optional. With one argument, Foo(int x, bool y =
            // false) fits and y gets its default; Foo() and Foo(int a, int b) do not.
            if (m.Name != method || ps.Length < given || ps.Skip(given).Any(p => !p.IsOptional)) continue;
            // Every slot starts at its parameter's default. The one required slot possible, ps[0]
            // when an argument is given, is overwritten below.
            var args = ps.Select(p => p.DefaultValue).ToArray();
            if (given == 1)
            {
                // If the argument does not parse as the first parameter's type, this overload is
                // skipped and the search goes on, so a later overload taking a string can still
                // match.
                if (!TryParse(arg, ps[0].ParameterType, out object v)) continue;
                args[0] = v;
            }
            // An exception from the called method comes out wrapped in TargetInvocationException;
            // Main unwraps it.
            m.Invoke(target, args);
            done = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only string, int, float and bool are converted. For any other type value stays null and the
    /// result is false. Boxed numbers and bools are never null, so the null test means success.
    /// </summary>
    static bool TryParse(string s, Type type, out object value)
    {
        value = null;
        var inv = CultureInfo.InvariantCulture;
        if (type == typeof(string)) value = s;
        else if (type == typeof(int) && int.TryParse(s, NumberStyles.Integer, inv, out int i)) value = i;
        else if (type == typeof(float) && float.TryParse(s, NumberStyles.Float, inv, out float f)) value = f;
        else if (type == typeof(bool) && bool.TryParse(s, out bool b)) value = b;
        return value != null;
    }

    // ---- show and status -----------------------------------------------------------------------------------------

    static void Show()
    {
        // The tree is listed only when the root Canvas exists and is active; GUI labels print
        // either way.
        GameObject canvas = Canvas;
        if (canvas != null && canvas.activeInHierarchy)
        {
            var shown = new List<GameObject>();
            Collect(canvas.transform, shown);
            foreach (GameObject go in shown)
            {
                int depth = 0;
                // Counts the steps up to the canvas: its direct children get depth 1 and two
                // spaces of indent, their children four.
                for (Transform t = go.transform; t != canvas.transform; t = t.parent) depth++;
                // A button that shares its name with others on screen is shown as Name#k, the form click takes.
                var same = shown.Where(o => o.name == go.name).ToList();
                // k counts position among all shown objects of that name, buttons or not, in
                // Collect's depth-first order.
                string name = same.Count > 1 && go.GetComponent<Button>() != null ? go.name + "#" + (same.IndexOf(go) + 1) : go.name;
                var parts = new List<string> { new string(' ', 2 * depth) + name };
                foreach (Component c in go.Components)
                {
                    // Each component may add a part: the Text or TMP_Text contents in quotes, a
                    // button marker, or an Image's fill with two decimals, shown only while it is
                    // below 1.
                    if (c is Text text) parts.Add("\"" + text.text + "\"");
                    else if (c is TMP_Text tmp) parts.Add("\"" + tmp.text + "\"");
                    else if (c is Button b) parts.Add(b.interactable ? "[button]" : "[button, not interactable]");
                    else if (c is Image img && img.fillAmount < 1f) parts.Add("[fill " + img.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + "]");
                }
                Console.WriteLine(string.Join(" ", parts));
            }
        }
        // Labels are cleared before OnGUI is sent, so the list holds only what was drawn by this
        // call.
        GUI.Labels.Clear();
        Engine.SendToAll("OnGUI");
        foreach (var label in GUI.Labels) Console.WriteLine("label: " + label);
    }

    static void Collect(Transform t, List<GameObject> into)
    {
        // An inactive object ends the walk there, leaving its whole subtree out. Objects are added
        // parent first, then children in child order.
        if (!t.gameObject.activeInHierarchy) return;
        into.Add(t.gameObject);
        for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), into);
    }

    static string Status()
    {
        var inv = CultureInfo.InvariantCulture;
        // Each singleton may be null, and then "-" stands in its field instead of throwing.
        GameplayController gc = GameplayController.instance;
        string s = "t=" + Time.time.ToString("0.00", inv)
            + " state=" + (gc != null ? gc.state.ToString() : "-")
            + " type=" + (gc != null ? gc.GetGameType().ToString() : "-")
            + " stage=" + (StageManager.Instance != null ? StageManager.Instance.GetCurrentStage().ToString() : "-")
            + " score=" + (ScoreHandler.instance != null ? ScoreHandler.instance.score.ToString() : "-")
            + " gems=" + (ScoreHandler.instance != null ? ScoreHandler.instance.specialPoints.ToString() : "-")
            + " turns=" + (LevelController.Instance != null ? LevelController.Instance.roadTurnsCurrent.ToString() : "-");
        Car car = Car.Instance;
        // With no car the line ends at car=- and has no touching list.
        if (car == null) return s + " car=-";
        Transform t = car.transform;
        Vector3 up = t.up;
        // The angle of the car's up vector from +x, wrapped into [0,360). Up (0,1) gives 90,
        // (-1,0) gives 180, and (0,-1) gives -90, which becomes 270. The % 360 after rounding
        // turns 359.6, which rounds to 360, into 0.
        float heading = Mathf.Repeat(Mathf.Atan2(up.y, up.x) * Mathf.Rad2Deg, 360f);
        s += " car=(" + t.position.x.ToString("0.0", inv) + "," + t.position.y.ToString("0.0", inv) + ")"
            + " heading=" + Mathf.RoundToInt(heading) % 360;
        return s + " touching=[" + string.Join(",", Touching(car)) + "]";
    }

    /// <summary>Tags of the colliders that overlap the car's box (its axis-aligned bounds), the camera's view left out.</summary>
    static IEnumerable<string> Touching(Car car)
    {
        var box = car.GetComponent<BoxCollider2D>();
        // Nothing is reported when the car has no box or is inactive.
        if (box == null || !car.gameObject.activeInHierarchy) return new string[0];
        Transform t = car.transform;
        // Half-extents of the axis-aligned box around the rotated car box. A 1 by 2 box turned 90°
        // gives (1, 0.5); at 45° both come to (0.5+1)·0.707 ≈ 1.06.
        float a = t.eulerAngles.z * Mathf.Deg2Rad, hx = box.size.x / 2f, hy = box.size.y / 2f;
        var ext = new Vector2(Mathf.Abs(Mathf.Cos(a)) * hx + Mathf.Abs(Mathf.Sin(a)) * hy, Mathf.Abs(Mathf.Sin(a)) * hx + Mathf.Abs(Mathf.Cos(a)) * hy);
        // The box's offset is carried into world space to get the centre of the area searched.
        Vector2 c = t.TransformPoint(new Vector3(box.offset.x, box.offset.y, 0f));
        // A sling point the car overlaps but cannot catch yet (farther than its reach) is shown as SlingPoint(far).
        float reach = (float)typeof(Car).GetField("_radiusSlingPointMax", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(car);
        // The car's own box and colliders tagged MainCamera are left out. The distance is measured
        // between transform positions, not box centres. Distinct lists each tag once, so two
        // overlapping road pieces show a single Road.
        return Physics2D.OverlapAreaAll(c - ext, c + ext)
            .Where(col => col != box && !col.CompareTag("MainCamera"))
            .Select(col => col.CompareTag("SlingPoint") && Vector2.Distance(t.position, col.transform.position) > reach ? "SlingPoint(far)" : col.tag)
            .Distinct();
    }
}
