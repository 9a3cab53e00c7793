/*
 * Reads one text command, splits it into words and resolves the named live object. It then drives
 * Simulator input (tap, drag, swipe, wait) or sets a Slider's value directly. show prints the
 * screen nearest the viewport's centre, then one line for each component that does not sit under
 * some other screen, described by the first matching case in Describe. Run returns false only for
 * quit, which ends the frame loop that calls it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Turns typed commands into input, and prints what the screen shows.</summary>
public static class Commands
{
    public const string Help = "commands: tap NAME | slide NAME VALUE | drag NAME DX DY | swipe left|right|up|down [SURFACE] | wait SECONDS | show | quit";

    /// <summary>Runs one command line; false when the program should end.</summary>
    public static bool Run(string line, TextWriter output)
    {
        // RemoveEmptyEntries lets runs of spaces separate words, and a blank or all-space line
        // gives no words at all.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // wait's second word is a number and swipe's is a direction, so only those two skip the
        // lookup. For swipe the surface name is the third word, found at 26. A name that isn't
        // found is reported by Find, and target stays null.
        GameObject target = words.Length > 1 && words[0] != "wait" && words[0] != "swipe" ? Find(words[1], output) : null;
        switch (words[0])
        {
            case "tap" when target != null: Simulator.Tap(target); break;
            // The value is set directly, not reached by simulating a drag, so "slide VolumeSlider
            // 0.5" sets exactly 0.5.
            case "slide" when target != null && words.Length > 2: target.GetComponent<Slider>().value = Number(words[2]); break;
            case "drag" when target != null && words.Length > 3: Simulator.Drag(target, Number(words[2]), Number(words[3])); break;
            // Without a third word the navigator's SwipeSurface is used, which Scene sets to the
            // ScreenScrollView object.
            case "swipe" when words.Length > 1: Swipe(words[1], words.Length > 2 ? Find(words[2], output) : ScreenNavigator.Instance.SwipeSurface); break;
            case "wait" when words.Length > 1: Simulator.Wait(Number(words[1])); break;
            case "show": Show(output); break;
            case "quit": return false;
            // Reached by unknown commands and by commands whose guard failed. Help is printed only
            // when an object was found or the line had one word. So "tap Foo" with no Foo prints
            // just Find's message, while "drag Foo 5" with Foo present (DY missing) prints help.
            default: if (target != null || words.Length < 2) output.WriteLine(Help); break;
        }
        return true;
    }

    /// <summary>
    /// Parsing uses the invariant culture, so "0.5" reads the same on every locale. A malformed
    /// number throws out of Run.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    static GameObject Find(string name, TextWriter output)
    {
        var g = GameObject.Find(name);
        // Reporting here lets each caller just test for null.
        if (g == null) output.WriteLine("no live object named " + name);
        return g;
    }

    static void Swipe(string direction, GameObject surface)
    {
        // A surface that was not found has already been reported, so nothing more happens. An
        // unknown direction also does nothing at 48.
        if (surface == null) return;
        // Each swipe is a pure 400-unit move along one axis, for example left gives (-400, 0).
        float d = 400;
        switch (direction)
        {
            case "left": Simulator.Swipe(surface, -d, 0); break;
            case "right": Simulator.Swipe(surface, d, 0); break;
            case "up": Simulator.Swipe(surface, 0, d); break;
            case "down": Simulator.Swipe(surface, 0, -d); break;
        }
    }

    /// <summary>The screen in view: the one nearest the viewport's slot.</summary>
    public static GenericScreen CurrentScreen()
    {
        // The viewport is 1080x1920 with y growing upward, so its middle is at (540, -960). The
        // screen whose position is closest wins, and ties go to the earlier entry in Screens. An
        // empty Screens array would make First throw.
        var slot = new Vector3(Scene.Width / 2, -Scene.Height / 2);
        return ScreenNavigator.Instance.Screens.OrderBy(s => (s.transform.position - slot).magnitude).First();
    }

    static GenericScreen ScreenOf(Transform t)
    {
        // Walks up the parents until one carries a GenericScreen. Objects under no screen, such as
        // the root system objects, give null.
        for (; t != null; t = t.parent)
        {
            var screen = t.GetComponent<GenericScreen>();
            if (screen != null) return screen;
        }
        return null;
    }

    public static void Show(TextWriter output)
    {
        var screen = CurrentScreen();
        output.WriteLine("screen: " + screen.name);
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            var on = ScreenOf(c.transform);
            // Components under no screen are always listed, and those on another screen are
            // skipped. An object with several describable components prints one line for each.
            if (on != null && on != screen) continue;
            string what = Describe(c);
            if (what != null) output.WriteLine("  " + c.name + ": " + what);
        }
    }

    static string Describe(Component c)
    {
        // The first matching case wins, so order matters. A TriangleWidget on a tile is left to
        // the InGameTriangleTile case, and an object with a Button is shown as "button" even if it
        // also has a Text elsewhere in the list.
        switch (c)
        {
            case Text t: return "\"" + t.text + "\"";
            case TriangleWidget w when w.MySkin != null && w.GetComponent<InGameTriangleTile>() == null:
                var texture = w.TheImage.texture;
                // A texture with an empty name is shown by its size, for example "sheet 512x512".
                // A null texture also lands here and prints "sheet x".
                return "skin " + w.MySkin.Name + ", texture " + (string.IsNullOrEmpty(texture?.name) ? "sheet " + texture?.width + "x" + texture?.height : texture.name);
            case InGameTriangleTile tile: return "tile " + tile.BoardTriangle.BoardLocation + " " + tile.BoardTriangle.State + ", skin " + tile.MyWidget.MySkin?.Name;
            case CanvasGroup g: return "alpha " + g.alpha.ToString("0.##", CultureInfo.InvariantCulture);
            case GlowManager glow when glow.IsGlowing: return "glows";
            // An Animator is listed only once a bool is true or a trigger was set. True bools come
            // first, then "trigger NAME".
            case Animator a when a.LastTrigger != null || a.TrueBools.Any():
                return string.Join(", ", a.TrueBools.Concat(a.LastTrigger == null ? new string[0] : new[] { "trigger " + a.LastTrigger }));
            // Disabled means either not interactable or the component itself disabled.
            case Button b: return b.interactable && b.enabled ? "button" : "button (disabled)";
            case PopupButton _: return "button";
            case Toggle toggle: return "toggle " + (toggle.isOn ? "on" : "off");
            case Slider s: return "slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture);
            case GameController g: return "game, winner " + g.Winner;
            default: return null;
        }
    }
}
