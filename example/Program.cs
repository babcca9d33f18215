/*
 * Drives the game from text: builds the scene, then reads one command per line from stdin and
 * turns it into simulated key, mouse and UI input followed by fixed 60 fps frames. Each command
 * passes through Execute, which checks its arguments, injects input, and steps the engine with
 * Frames. Show prints the game state, the visible panels and their controls by walking the canvas,
 * then appends CityBuilder's city report. The loop stops at end of input or once the application
 * has been asked to quit.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the game's scene, then turns typed commands (one a line on stdin) into input
/// and frames at 60 fps, as Unity would.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame advances a fixed 1/60 second, so frame counts convert directly to game time.
    /// </summary>
    private const float FrameTime = 1f / 60f;
    /// <summary>
    /// Most commands are followed by these three extra frames (see the end of Execute).
    /// </summary>
    private const int SettleFrames = 3;
    /// <summary>
    /// This text is printed whenever a command cannot be read.
    /// </summary>
    private const string Usage = "commands: press <KeyCode> | click <x> <y> | move <x> <y> | button <name> | slider <name> <value> | toggle <name> | wait <seconds> | show | quit";

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            // An optional first argument sets the persistent data path, where saved settings are
            // kept.
            Application.SetPersistentDataPath(args[0]);
        }
        SceneBuilder.Launch();
        // Long enough for the panels that are not on the menu to fade out.
        Frames(40);
        Console.Write(Show());
        string line;
        // The check is made before each read, so a quit command ends the loop at the next line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            // With piped input, each command is echoed so the output reads as a transcript.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            // Blank lines are skipped above, so the split always yields at least one word for
            // Execute.
            if (!Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine(Usage);
            }
        }
        // The end of input closes the game as closing its window would.
        if (!Application.quitRequested)
        {
            Application.Quit();
        }
    }

    // Runs one command; false when it cannot be read.
    private static bool Execute(string[] words)
    {
        float x, y;
        // Command names are matched without regard to case.
        switch (words[0].ToLowerInvariant())
        {
            case "press":
                KeyCode key;
                // TryParse also accepts numeric strings such as "9999"; IsDefined rejects values
                // that name no key.
                if (words.Length != 2 || !Enum.TryParse(words[1], true, out key) || !Enum.IsDefined(key))
                {
                    return false;
                }
                // The key is held for one frame and released for one, so both edges are seen. With
                // the settle frames, a press takes five frames.
                Input.SetKey(key, true);
                Frames(1);
                Input.SetKey(key, false);
                Frames(1);
                break;
            case "click":
                if (words.Length != 3 || !Number(words[1], out x) || !Number(words[2], out y))
                {
                    return false;
                }
                // A click moves the pointer, then holds the left button for one frame and releases
                // it for one.
                Input.SetMousePosition(new Vector3(x, y, 0f));
                Input.SetMouseButton(0, true);
                Frames(1);
                Input.SetMouseButton(0, false);
                Frames(1);
                break;
            case "move":
                if (words.Length != 3 || !Number(words[1], out x) || !Number(words[2], out y))
                {
                    return false;
                }
                // A move only sets the pointer position and presses nothing; it is still followed
                // by the settle frames.
                Input.SetMousePosition(new Vector3(x, y, 0f));
                break;
            case "button":
                if (words.Length != 2)
                {
                    return false;
                }
                // Control names are matched without regard to case, so "button start" finds the
                // menu's Start button.
                Button button = SceneBuilder.FindActive<Button>(words[1]);
                if (Usable(button, words[1]))
                {
                    button.onClick.Invoke();
                }
                break;
            case "slider":
                if (words.Length != 3 || !Number(words[2], out x))
                {
                    return false;
                }
                Slider slider = SceneBuilder.FindActive<Slider>(words[1]);
                if (Usable(slider, words[1]))
                {
                    // Setting the value raises onValueChanged, which runs the handler SceneBuilder
                    // attached.
                    slider.value = x;
                }
                break;
            case "toggle":
                if (words.Length != 2)
                {
                    return false;
                }
                Toggle toggle = SceneBuilder.FindActive<Toggle>(words[1]);
                if (Usable(toggle, words[1]))
                {
                    // Flipping isOn raises onValueChanged, which runs the toggle's handler when
                    // one is attached.
                    toggle.isOn = !toggle.isOn;
                }
                break;
            case "wait":
                if (words.Length != 2 || !Number(words[1], out x) || x < 0f)
                {
                    return false;
                }
                // Seconds are converted to whole frames. For example, "wait 0.25" gives 15 frames
                // and "wait 1" gives 60. No settle frames follow.
                Frames((int)Math.Round(x / FrameTime));
                return true;
            case "show":
                if (words.Length != 1)
                {
                    return false;
                }
                // Show only prints and returns without stepping frames.
                Console.Write(Show());
                return true;
            case "quit":
                if (words.Length != 1)
                {
                    return false;
                }
                // Quit returns at once; the main loop and Frames both stop on quitRequested.
                Application.Quit();
                return true;
            default:
                return false;
        }
        // A few frames between commands, so the next input's edges are seen.
        Frames(SettleFrames);
        return true;
    }

    private static bool Number(string text, out float value)
    {
        // The invariant culture makes "0.5" parse the same on every locale; the Float style allows
        // a sign and an exponent.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    // The event system only reaches active, interactable controls.
    private static bool Usable(Selectable control, string name)
    {
        // A missing or locked control prints a reason and returns false. Execute still returns
        // true, so the usage text is not printed.
        if (control == null)
        {
            Console.WriteLine("no active control named " + name);
            return false;
        }
        if (!control.interactable)
        {
            Console.WriteLine(name + " is not interactable");
            return false;
        }
        return true;
    }

    private static void Frames(int count)
    {
        // The loop stops early once a quit has been requested, so a long wait ends promptly.
        for (int i = 0; i < count && !Application.quitRequested; i++)
        {
            Engine.Step(FrameTime);
        }
    }

    /// <summary>What the screen shows: the state, the visible panels and the controls and texts on them.</summary>
    public static string Show()
    {
        StringBuilder output = new StringBuilder();
        // The state comes first, then each visible panel, then the city's report.
        output.AppendLine("state: " + GameStateManager.Instance.CurrentState);
        foreach (Transform panel in SceneBuilder.CanvasRoot.transform)
        {
            // Every child of the canvas is a panel made by SceneBuilder.AddPanel, so each has a
            // CanvasGroup. A panel is listed only while it is active and not fully faded out.
            CanvasGroup group = panel.GetComponent<CanvasGroup>();
            if (panel.gameObject.activeInHierarchy && group.alpha > 0f)
            {
                output.AppendLine("panel " + panel.name + " (alpha " + group.alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")");
                Describe(panel, "  ", output);
            }
        }
        CityBuilder.Describe(output);
        return output.ToString();
    }

    private static void Describe(Transform parent, string indent, StringBuilder output)
    {
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeInHierarchy)
            {
                continue;
            }
            Button button = child.GetComponent<Button>();
            Slider slider = child.GetComponent<Slider>();
            Toggle toggle = child.GetComponent<Toggle>();
            Text text = child.GetComponent<Text>();
            // A selectable control that is not interactable is marked "(locked)".
            string locked = child.GetComponent<Selectable>() != null && !child.GetComponent<Selectable>().interactable ? " (locked)" : "";
            if (button != null)
            {
                output.AppendLine(indent + "button " + child.name + locked);
            }
            else if (slider != null)
            {
                output.AppendLine(indent + "slider " + child.name + " = " + slider.value.ToString(CultureInfo.InvariantCulture) + locked);
            }
            else if (toggle != null)
            {
                output.AppendLine(indent + "toggle " + child.name + " " + (toggle.isOn ? "on" : "off") + locked);
            }
            else if (text != null)
            {
                // A text scaled away from 1 is shown with its scale. This is how the menu labels'
                // heartbeat highlight becomes visible.
                float scale = child.localScale.x;
                string pulse = Math.Abs(scale - 1f) > 0.001f ? " (scale " + scale.ToString("0.00", CultureInfo.InvariantCulture) + ")" : "";
                output.AppendLine(indent + child.name + ": " + text.text + pulse);
            }
            // Recursion comes after each child's own line, so a button's "Label" text prints one
            // level deeper beneath it.
            Describe(child, indent + "  ", output);
        }
    }
}
