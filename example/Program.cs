/*
 * Drives the game from standard input as a text console. Main registers the scenes, loads MainMenu
 * and runs one frame. It then passes each line that is not blank and does not start with # to Run,
 * which splits it on spaces and dispatches on the first word. Commands reach the game only through
 * Host and through Find, which turns a path into an active object. inspect walks components and
 * members by reflection through Member, and screen lists visible texts through Screen. Every reply
 * and every caught exception message goes to standard output, so a failing command does not end
 * the loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Loads MainMenu, then reads one command a line from standard input
/// and runs frames, keys, taps and the physics' contacts.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        // LoadScene takes effect on a later frame, so one frame runs before the active scene's
        // name is printed; otherwise the name would not yet be MainMenu.
        Host.Frames(1);
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + " (type 'help')");
        string line;
        // ReadLine returns null at end of input, which ends the program.
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "" || line.TrimStart().StartsWith("#")) continue;
            // RemoveEmptyEntries lets words be separated by any number of spaces. A missing
            // argument throws IndexOutOfRangeException inside Run, which prints as an error line.
            // Reflection wraps exceptions from invoked members in TargetInvocationException, so
            // the handler prints the inner one.
            try { Console.WriteLine(Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))); }
            catch (Exception e) { Console.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
        }
    }

    const string Help = "commands: frames N | key NAME down|up | click PATH | press PATH | release PATH | buttons | screen | "
        + "move PATH X Y | push PATH VX VY | send PATH MESSAGE [OTHERPATH] | inspect PATH Component.member | call PATH Component.Method";

    static string Run(string[] a)
    {
        switch (a[0])
        {
            case "help": return Help;
            // int.Parse throws on a non-number, and Main prints that as an error.
            case "frames": Host.Frames(int.Parse(a[1])); return "ran " + a[1] + " frames, scene " + SceneManager.GetActiveScene().name;
            case "key":
                if (!Enum.TryParse(a[1], out KeyCode key)) return "unknown key " + a[1];
                // Any word other than down counts as up, so "key Space foo" releases Space.
                if (a[2] == "down") Host.PressKey(key); else Host.ReleaseKey(key);
                return "key " + a[1] + " " + a[2];
            case "click": case "press": case "release":
                // Find gives null for a path with no active object, and ?. then yields a null
                // button rather than throwing.
                var button = Find(a[1])?.GetComponent<Button>();
                if (button == null) return "no active button at " + a[1];
                if (!Host.Tappable(button)) return a[1] + " is not tappable now";
                // press and release fire only the pointer event, without a click, so frames can
                // run between a press and its release.
                if (a[0] == "click") Host.Click(button);
                else if (a[0] == "press") button.onPointerDown.Invoke();
                else button.onPointerUp.Invoke();
                return a[0] + " " + a[1];
            case "buttons":
                return string.Join("\n", Host.ActiveObjects().Where(g => g.GetComponent<Button>() != null && Host.Tappable(g.GetComponent<Button>())).Select(Host.PathOf));
            case "screen": return Screen();
            case "move": case "push":
                var body = Find(a[1]);
                if (body == null) return "no active object at " + a[1];
                var v = new Vector2(F(a[2]), F(a[3]));
                // move keeps the object's z, so "move Car 3 1.5" gives (3, 1.5, z). push needs a
                // Rigidbody2D on the object itself; without one the assignment throws and Main
                // prints the error.
                if (a[0] == "move") body.transform.position = new Vector3(v.x, v.y, body.transform.position.z);
                else body.GetComponent<Rigidbody2D>().velocity = v;
                return a[0] + " " + a[1] + " " + v;
            case "send":
                var target = Find(a[1]);
                GameObject other = a.Length > 3 ? Find(a[3]) : null;
                // The target is checked first; if only OTHERPATH fails to resolve, the reply names
                // that path.
                if (target == null || (a.Length > 3 && other == null)) return "no active object at " + (target == null ? a[1] : a[3]);
                Host.Send(target, a[2], other);
                return "sent " + a[2] + " to " + a[1];
            case "inspect":
                var owner = Find(a[1]);
                if (owner == null) return "no active object at " + a[1];
                string[] parts = a[2].Split('.');
                // Components match by short type name only. When an object holds several of one
                // type, the first wins.
                object value = owner.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == parts[0]);
                if (value == null) return "no " + parts[0] + " on " + a[1];
                // Each further dot segment reads one field or property of the previous value, e.g.
                // Rigidbody2D.velocity.x reads velocity, then its x.
                foreach (string member in parts.Skip(1)) value = Member(value, member);
                // Arrays print as their elements joined with commas, not as the array's type name.
                return a[2] + " = " + (value is Array arr ? string.Join(", ", arr.Cast<object>()) : value);
            case "call":
                var holder = Find(a[1]);
                string[] call = a[2].Split('.');
                // Only MonoBehaviours are searched here, while inspect accepts any Component; a
                // missing holder falls through ?. to the same not-found reply.
                var behaviour = holder?.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == call[0]);
                if (behaviour == null) return "no " + call[0] + " on an active object at " + a[1];
                // The method is checked first so that an unknown name gets a reply instead of a
                // reflection error.
                if (Host.Message(behaviour.GetType(), call[1]) == null) return "no method " + call[1] + " on " + call[0];
                Host.Call(behaviour, call[1]);
                return "called " + a[2] + " on " + a[1];
            default: return "unknown command " + a[0] + "; " + Help;
        }
    }

    static GameObject Find(string path) => Host.Find(path);
    /// <summary>
    /// Invariant culture makes "1.5" parse the same in any locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static object Member(object value, string name)
    {
        var flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        // GetField on a derived type does not return a base class's private members, so the loop
        // climbs BaseType. At each level a field wins over a property of the same name.
        for (Type t = value.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, flags);
            if (f != null) return f.GetValue(value);
            var p = t.GetProperty(name, flags);
            if (p != null) return p.GetValue(value);
        }
        throw new ArgumentException("no member " + name + " on " + value.GetType().Name);
    }

    /// <summary>Looking at the screen: the scene, every active text with its path, the GUI labels.</summary>
    public static string Screen()
    {
        // A text counts as visible when its Text is enabled and every CanvasGroup on it or above
        // it has alpha above zero. With no CanvasGroup at all, All returns true.
        var lines = Host.ActiveObjects().Where(g => g.GetComponent<Text>() != null && g.GetComponent<Text>().enabled
                && g.transform.GetComponentsInParent<CanvasGroup>().All(c => c.alpha > 0))
            .Select(g => Host.PathOf(g) + ": " + g.GetComponent<Text>().text);
        // Entries from Host.guiLabels follow the UI texts, each prefixed with "GUI: ".
        return "scene " + SceneManager.GetActiveScene().name + "\n" + string.Join("\n", lines.Concat(Host.guiLabels.Select(l => "GUI: " + l)));
    }
}
