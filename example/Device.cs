// The device: turns the console commands into taps, button presses, keys and time, and prints what is visible.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Object = UnityEngine.Object;

namespace Alrenix.Example
{
    /// <summary>
    /// Commands that change the screen are followed by CommandTime of game time, so handlers and
    /// tweens have run before the next command or a 'screen'.
    /// </summary>
    public static class Device
    {
        /// <summary>
        /// Game seconds run after each command that ends in the break; wait, pause, screen and help
        /// return before it.
        /// </summary>
        const float CommandTime = 0.1f;

        /// Runs one command; false when the app quits.
        public static bool Execute(string line)
        {
            // Only the first space splits, so "answer Not now" keeps "Not now" whole. An empty
            // line gives the command "", which falls to the help text.
            string[] parts = line.Split(new[] { ' ' }, 2);
            // Only the command is lowered; the argument keeps its case because names and button
            // texts match exactly.
            string cmd = parts[0].ToLowerInvariant();
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            // A native alert is modal: the screen under it takes no touch until it is answered.
            if ((cmd == "tap" || cmd == "press" || cmd == "hold") && NPBinding.UI.CurrentDialog != null)
            {
                Console.WriteLine("a dialog is open: answer it first");
                return true;
            }
            switch (cmd)
            {
                case "tap":
                    // A tap always lands on the centre of the screen.
                    EngineHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
                    break;
                case "press":
                    Press(arg);
                    break;
                case "hold":
                case "release":
                    Pointer(arg, cmd == "hold");
                    break;
                case "answer":
                    if (!NPBinding.UI.Answer(arg)) Console.WriteLine("no open dialog has the button '" + arg + "'");
                    break;
                case "key":
                    KeyCode key;
                    // Case is ignored, and a plain number also parses as a key code.
                    if (Enum.TryParse(arg, true, out key)) EngineHost.Press(key);
                    else Console.WriteLine("unknown key '" + arg + "'");
                    break;
                case "wait":
                    float seconds;
                    // Invariant culture, so "2.5" means two and a half seconds whatever the
                    // machine's locale.
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) EngineHost.RunSeconds(seconds);
                    else Console.WriteLine("wait takes seconds, e.g. 'wait 2'");
                    return true;
                case "pause":
                    EngineHost.Pause(true);
                    return true;
                case "resume":
                    EngineHost.Pause(false);
                    break;
                case "screen":
                    Console.Write(ScreenText());
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("commands: tap, press NAME, hold NAME, release NAME, answer TEXT, key NAME, wait SECONDS, pause, resume, screen, quit");
                    return true;
            }
            EngineHost.RunSeconds(CommandTime);
            return true;
        }

        static GameObject FindVisible(string name)
        {
            // Unity returns only active objects here, in no set order, so two visible objects with
            // one name leave the choice open. The result is null when none match.
            return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && Visible(g));
        }

        static void Press(string name)
        {
            GameObject go = FindVisible(name);
            // Unity's bool check also treats a destroyed object as missing.
            var clickable = go ? go.GetComponent<IPointerClickHandler>() : null;
            if (clickable == null) { Console.WriteLine("no visible button '" + name + "'"); return; }
            var selectable = go.GetComponent<Selectable>();
            // A button that is not interactable is refused here, as a finger would get no click.
            if (selectable && !selectable.IsInteractable()) { Console.WriteLine("'" + name + "' can't be pressed now"); return; }
            // As Unity does, an exception in the handler is logged and the app goes on.
            try { clickable.OnPointerClick(new PointerEventData(EventSystem.current)); }
            catch (Exception e) { Console.Error.WriteLine(e); }
        }

        static void Pointer(string name, bool down)
        {
            GameObject go = FindVisible(name);
            var data = new PointerEventData(EventSystem.current);
            try
            {
                // Hold needs a pointer-down handler and release a pointer-up one. Release does not
                // check that a hold came first.
                if (down && go && go.GetComponent<IPointerDownHandler>() != null) go.GetComponent<IPointerDownHandler>().OnPointerDown(data);
                else if (!down && go && go.GetComponent<IPointerUpHandler>() != null) go.GetComponent<IPointerUpHandler>().OnPointerUp(data);
                else Console.WriteLine("no visible button '" + name + "' to " + (down ? "hold" : "release"));
            }
            catch (Exception e) { Console.Error.WriteLine(e); }
        }

        /// Active, and no CanvasGroup above it is faded out.
        static bool Visible(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            foreach (CanvasGroup group in go.GetComponentsInParent<CanvasGroup>())
            {
                // A disabled group hides nothing. Alpha under 0.01 counts as faded out.
                if (group.enabled && group.alpha < 0.01f) return false;
                // Groups above one that ignores its parents no longer apply, so the walk stops
                // there.
                if (group.ignoreParentGroups) break;
            }
            return true;
        }

        public static string ScreenText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("---- screen (" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", game time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s) ----");
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                GameObject go = t.gameObject;
                if (!Visible(go)) continue;
                var text = go.GetComponent<Text>();
                var tmp = go.GetComponent<TMP_Text>();
                var button = go.GetComponent<Button>();
                var toggle = go.GetComponent<Toggle>();
                var slider = go.GetComponent<Slider>();
                // Selectable handles pointer-down too, so the else keeps an enabled button from
                // also being listed as a hold target.
                if (button && button.enabled) sb.AppendLine("  [" + go.name + "]" + (button.IsInteractable() ? "" : " (disabled)"));
                else if (go.GetComponent<IPointerDownHandler>() != null) sb.AppendLine("  [" + go.name + "] (hold)");
                if (toggle && toggle.enabled) sb.AppendLine("  [" + go.name + "] " + (toggle.isOn ? "on" : "off"));
                if (slider && slider.enabled) sb.AppendLine("  " + go.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
                // Line breaks become spaces so each element prints as one line.
                if (text && text.enabled && !string.IsNullOrEmpty(text.text)) sb.AppendLine("  " + go.name + ": " + text.text.Replace("\n", " "));
                if (tmp && tmp.enabled && !string.IsNullOrEmpty(tmp.text)) sb.AppendLine("  " + go.name + ": " + tmp.text.Replace("\n", " "));
            }
            AlertDialog dialog = NPBinding.UI.CurrentDialog;
            if (dialog != null)
                sb.AppendLine("  dialog: " + dialog.title + " - " + dialog.message + " " + string.Join(" ", dialog.buttons.Select(b => "<" + b + ">")));
            return sb.ToString();
        }
    }
}
