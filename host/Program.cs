// The host program that does the engine's part: it loads the arena, runs the frames (1/60 s
// each), takes one typed command a line from standard input and prints the screen on "show".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host {

    public partial class Session {
        /// <summary>
        /// Set when the application quits. It stops both the read loop in Main and Frames.
        /// </summary>
        public bool quit;

        /// <summary>
        /// Resets the time scale, held inputs and mouse before loading, so each new Session starts
        /// from the same input state. It then registers Arena.Build as the builder for the arena
        /// scene and loads it.
        /// </summary>
        public Session() {
            Application.quitting += () => quit = true;
            Time.timeScale = 1f;
            Input.ReleaseAll();
            // The mouse starts at the centre of the screen.
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            SceneManager.AddScene("arena", Arena.Build);
            SceneManager.LoadScene("arena");
            // Applies the requested load now, so the arena exists before the first frame.
            PlayerLoop.LoadPendingScene();
            // The engine draws a scene's first frame before it takes any input.
            PlayerLoop.Frame();
        }

        public static int Main() {
            // Sets invariant culture for this thread and for new ones, so numbers are read and
            // printed with a dot whatever the machine's locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Session session = new Session();
            string line;
            // Reads until end of input or until quit is set. Empty results print nothing.
            while (!session.quit && (line = Console.ReadLine()) != null) {
                string output = session.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            return 0;
        }

        /// <summary>
        /// Stops early if quit is set during a frame.
        /// </summary>
        public void Frames(int count) { for (int i = 0; i < count && !quit; i++) PlayerLoop.Frame(); }

        // Runs one command, then one frame (wait runs as many as its seconds take); show and a line
        // with a missing or unreadable argument run none.
        public string Run(string line) {
            // Runs of spaces collapse. A blank line returns empty text and runs no frame.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // rest rejoins the remaining words with single spaces, so names containing spaces
            // reach press and release intact.
            string verb = words[0], rest = string.Join(" ", words.Skip(1));
            string output = "", unread = "cannot read: " + string.Join(" ", words);
            float x, y;
            switch (verb) {
                case "show": return Show();
                case "wait":
                    if (!Number(rest, out x)) return unread;
                    // wait converts seconds to whole frames: at 1/60 s a frame, 0.5 s gives 30
                    // frames. It returns without the extra frame the other commands get.
                    Frames((int)Math.Round(x / PlayerLoop.step));
                    return "";
                case "hold":
                    // hold needs a name and takes an optional number that defaults to 1. For
                    // example, hold w holds at 1 and hold w 0.5 holds at 0.5.
                    if (words.Length < 2 || !Number(words.Length > 2 ? words[2] : "1", out x)) return unread;
                    Input.Hold(words[1], x);
                    break;
                case "release": Input.Release(rest); break;
                case "press": Input.Press(rest); break;
                case "mouse":
                    // mouse needs both coordinates as numbers.
                    if (words.Length < 3 || !Number(words[1], out x) || !Number(words[2], out y)) return unread;
                    Input.mousePosition = new Vector3(x, y, 0f);
                    break;
                case "click": case "hover": case "leave": case "rightclick": case "drag": case "set":
                    output = Point(verb, words.Skip(1).ToList());
                    // Point returns null for a line it cannot read, and that runs no frame; its
                    // other messages still come with a frame.
                    if (output == null) return unread;
                    break;
                // An unknown verb still runs a frame.
                default: output = "unknown command: " + verb; break;
            }
            // The player is looked up before the frame is run.
            GameObject player = GameObject.Find("player");
            Frames(1);
            // A reloaded arena gets its first frame too, as the engine starts a scene before drawing it.
            if (player == null) Frames(1);
            return output;
        }

        /// <summary>
        /// Parses in the invariant culture. A null word gives false rather than an exception.
        /// </summary>
        static bool Number(string word, out float value) { return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value); }

        static PointerEventData Pointer(PointerEventData.InputButton button) { return new PointerEventData { button = button }; }

        // A UI control takes the pointer only when it is on the screen and every CanvasGroup above
        // it lets it.
        static bool Reachable(GameObject go) {
            // The Shown check with the player's Stats comes first, then the CanvasGroup of every
            // ancestor up to the root.
            if (!Shown(go.transform, GameObject.Find("player").GetComponent<Stats>())) return false;
            for (Transform t = go.transform; t != null; t = t.parent) {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && (!group.blocksRaycasts || !group.interactable)) return false;
            }
            Selectable selectable = go.GetComponent<Selectable>();
            // Objects without a Selectable count as reachable.
            return selectable == null || selectable.interactable;
        }

        /// <summary>
        /// Consumes its words from the shared list: first the kind, then an index unless the kind
        /// is anvil. For example, drag bag 3 equip 0 reads bag 3 as inventoryPanels[3] on the first
        /// call and equip 0 as equipPanels[0] on the second.
        /// </summary>
        static DragScript Slot(List<string> words) {
            InventoryHandler inventory = GameObject.Find("InventoryHandler").GetComponent<InventoryHandler>();
            if (words.Count == 0) return null;
            string kind = words[0];
            words.RemoveAt(0);
            if (kind == "anvil") return inventory.laktaPanel;
            DragScript[] panels = kind == "equip" ? inventory.equipPanels : kind == "bag" ? inventory.inventoryPanels : null;
            int index;
            // A missing, unreadable or out-of-range index gives null; valid indexes run from 0 to
            // Length - 1.
            if (panels == null || words.Count == 0 || !int.TryParse(words[0], out index) || index < 0 || index >= panels.Length) return null;
            words.RemoveAt(0);
            return panels[index];
        }

        string Point(string verb, List<string> words) {
            Stats stats = GameObject.Find("player").GetComponent<Stats>();
            if (words.Count > 0 && (words[0] == "equip" || words[0] == "bag" || words[0] == "anvil")) {
                // If anvil appears anywhere, as source or target, the shop must be open as well as
                // the inventory.
                bool anvil = words.Contains("anvil");
                if (!stats.inventoryOpened || (anvil && !stats.inShop)) return "the inventory is not open";
                // Evaluated left to right: the first Slot call consumes the source's words before
                // the second reads the target. Other verbs reuse the source as the target.
                DragScript slot = Slot(words), target = verb == "drag" ? Slot(words) : slot;
                if (slot == null || target == null) return null;
                if (verb == "rightclick") slot.OnPointerClick(Pointer(PointerEventData.InputButton.Right));
                if (verb == "hover") slot.OnPointerEnter(Pointer(PointerEventData.InputButton.Left));
                if (verb == "leave") slot.OnPointerExit(Pointer(PointerEventData.InputButton.Left));
                // The events follow the order Unity's event system sends them: begin drag, drag,
                // drop on the target, then end drag on the source.
                if (verb == "drag") {
                    PointerEventData left = Pointer(PointerEventData.InputButton.Left);
                    slot.OnBeginDrag(left);
                    slot.OnDrag(left);
                    target.OnDrop(left);
                    slot.OnEndDrag(left);
                }
                return "";
            }
            // Only hover enters a stat line; any other verb on a stat line exits it.
            if (words.Count == 2 && words[0] == "stat") {
                if (!stats.inventoryOpened) return "the inventory is not open";
                // Matches by the enum name of the Stat value that each StatsDrag holds.
                StatsDrag line = GameObject.Find("UIHandler").GetComponent<UIHandler>().statsForm.GetComponentsInChildren<StatsDrag>()
                    .FirstOrDefault(s => ((Stat)s.stat).ToString() == words[1]);
                if (line == null) return "no stat line " + words[1];
                if (verb == "hover") line.OnPointerEnter(null);
                else line.OnPointerExit(null);
                return "";
            }
            // set takes its value from the last word and its name from the rest. For example, set
            // musicSlider 0.5 gives name musicSlider and value 0.5.
            string value = verb == "set" ? words.LastOrDefault() : null;
            string name = string.Join(" ", verb == "set" ? words.Take(words.Count - 1) : words);
            GameObject go = GameObject.Find(name);
            if (go == null) return "no " + name + " on the screen";
            // A RectTransform marks an object built by Arena's Ui helper, and only those objects
            // are checked for reachability.
            bool ui = go.transform is RectTransform;
            if (ui && !Reachable(go)) return name + " does not take the pointer now";
            if (verb == "hover") {
                foreach (IPointerEnterHandler h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(Pointer(PointerEventData.InputButton.Left));
                // Non-UI objects also receive Unity's mouse message.
                if (!ui) go.SendMessage("OnMouseEnter");
            } else if (verb == "leave") {
                foreach (IPointerExitHandler h in go.GetComponents<IPointerExitHandler>()) h.OnPointerExit(Pointer(PointerEventData.InputButton.Left));
                if (!ui) go.SendMessage("OnMouseExit");
            } else if (verb == "set") {
                float v;
                if (!Number(value, out v)) return null;
                // A Slider is tried before a Scrollbar.
                if (go.GetComponent<Slider>() != null) go.GetComponent<Slider>().value = v;
                else if (go.GetComponent<Scrollbar>() != null) go.GetComponent<Scrollbar>().value = v;
                else return name + " is not a slider";
            } else if (verb == "click") {
                if (go.GetComponent<Button>() != null) go.GetComponent<Button>().onClick.Invoke();
                if (go.GetComponent<Toggle>() != null) go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn;
                foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(Pointer(PointerEventData.InputButton.Left));
                if (!ui) go.SendMessage("OnMouseDown");
            } else return "cannot " + verb + " " + name;
            return "";
        }

    }
}
