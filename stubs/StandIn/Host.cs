// Stand-in for the Unity engine: the host's part. It loads the first scene, runs the fixed-step
// frame loop (1/60 s a frame) and reads commands that act as the touch screen and the display:
//   click <target>            a tap: press and release at the target's centre
//   press|move <target>       the finger goes down at, or moves to, the target
//   release                   the finger is lifted
//   swipe <target> <target>   press, move in steps, release
//   type <path> <text>        types into an input field and ends editing
//   gui <label>               clicks an immediate-mode GUI button
//   escape                    the back key
//   wait <seconds>            runs frames
//   pause | resume            the app goes to the background and back (OnApplicationPause)
//   print [path]              prints the screen: active objects with their texts, buttons and images
//   quit
// A target is a path of object names ("Home_Page/Panel/Play", the end of the full path; "(Clone)"
// may be left out) or a screen point "x,y" in pixels from the bottom left.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Host
    {
        public static TextWriter Out { get; set; } = Console.Out;
        static bool quit;

        /// <summary>Prints what an outside service or the device was asked to do.</summary>
        public static void Report(string message) => Out.WriteLine("* " + message);

        public static void Quit() => quit = true;

        /// <summary>Sets a serialized field, as the editor's inspector does for a scene object.</summary>
        public static void Wire(Component component, string field, object value) =>
            Serialization.Field(component.GetType(), field).SetValue(component, value);

        /// <summary>Makes a scene object at an anchored position with a size, as a scene file would hold it.</summary>
        public static GameObject Create(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var rt = (RectTransform)go.transform;
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = rt.initialSize = new Vector2(width, height);
            foreach (Type type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>Destroys every object and forgets pending work: an empty player, for the next test.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            Resources.Forget();
            PlayerPrefs.Reload();
            quit = false;
        }

        /// <summary>Loads the first scene of the build, as the player does at launch.</summary>
        public static void Boot(string firstScene)
        {
            PlayerPrefs.Reload();
            SceneManager.LoadScene(firstScene);
            Runtime.RunEndOfFrame();
        }

        public static void Step()
        {
            Time.Advance();
            GUI.drawn.Clear();
            Runtime.Frame();
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) if (mb.enabled) Runtime.Send(mb, "OnGUI");
            Input.keysDown.Clear();
            if (Input.finger is Touch t)
                Input.finger = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled ? (Touch?)null : new Touch { position = t.position, phase = TouchPhase.Stationary };
        }

        public static void Wait(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n && !quit; i++) Step();
        }

        /// <summary>Runs the commands until they end or quit, then quits the app as Unity does.</summary>
        public static void Run(TextReader commands)
        {
            string line;
            while (!quit && (line = commands.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "" || line.StartsWith("#")) continue;
                try { Execute(line); }
                catch (ArgumentException e) { Out.WriteLine("? " + e.Message); }
            }
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) Runtime.Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Execute(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "click": Finger(TouchPhase.Began, Point(arg)); Finger(TouchPhase.Ended, Input.finger.Value.position); break;
                case "press": Finger(TouchPhase.Began, Point(arg)); break;
                case "move": Finger(TouchPhase.Moved, Point(arg)); break;
                case "release": Finger(TouchPhase.Ended, Input.finger?.position ?? Vector2.zero); break;
                case "swipe":
                    {
                        string[] ends = arg.Split(' ');
                        Vector2 from = Point(ends[0]), to = Point(ends[1]);
                        Finger(TouchPhase.Began, from);
                        for (int i = 1; i <= 5; i++) Finger(TouchPhase.Moved, Vector2.Lerp(from, to, i / 5f));
                        Finger(TouchPhase.Ended, to);
                        break;
                    }
                case "type":
                    {
                        string[] pt = arg.Split(new[] { ' ' }, 2);
                        InputField field = Target(pt[0]).GetComponent<InputField>() ?? throw new ArgumentException("no input field at " + pt[0]);
                        field.Type(pt.Length > 1 ? pt[1] : "");
                        Step();
                        break;
                    }
                case "gui": GUI.clicked = arg; Step(); break;
                case "escape": Input.keysDown.Add(KeyCode.Escape); Step(); break;
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "pause":
                case "resume":
                    foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) Runtime.Send(mb, "OnApplicationPause", parts[0] == "pause");
                    Step();
                    break;
                case "print": Out.Write(Screen(arg == "" ? null : arg)); break;
                case "quit": quit = true; break;
                default: throw new ArgumentException("unknown command: " + line);
            }
        }

        static void Finger(TouchPhase phase, Vector2 at)
        {
            Vector2 last = Input.finger?.position ?? at;
            Input.finger = new Touch { position = at, deltaPosition = at - last, phase = phase };
            Input.mousePosition = at;
            Step();
        }

        // ---- finding things on the screen ----

        static string Clean(string name) => name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;

        static IEnumerable<Transform> Active(Transform t)
        {
            if (!t.gameObject.activeSelf) yield break;
            yield return t;
            foreach (Transform child in t.children.ToArray())
                foreach (Transform d in Active(child)) yield return d;
        }

        static List<Transform> Matches(string path)
        {
            string[] want = path.Trim('/').Split('/');
            var found = new List<Transform>();
            foreach (GameObject root in Runtime.Roots.ToArray())
                foreach (Transform t in Active(root.transform))
                {
                    Transform cur = t;
                    int i = want.Length - 1;
                    while (i >= 0 && cur != null && (cur.name == want[i] || Clean(cur.name) == want[i])) { cur = cur.parent; i--; }
                    if (i < 0) found.Add(t);
                }
            return found;
        }

        /// <summary>The active object at the end of a path; of several, the one seen at its centre.</summary>
        public static GameObject Target(string path)
        {
            List<Transform> found = Matches(path);
            if (found.Count == 0) throw new ArgumentException("nothing active at " + path);
            foreach (Transform t in found)
            {
                GameObject top = EventSystem.RaycastAll(Centre(t)).FirstOrDefault();
                if (top != null && top.transform.IsChildOf(t)) return t.gameObject;
            }
            return found[0].gameObject;
        }

        static Vector2 Centre(Transform t)
        {
            Rect r = ((RectTransform)t).rect;
            return RectTransformUtility.WorldToScreenPoint(null, t.TransformPoint(new Vector3(r.center.x, r.center.y)));
        }

        static Vector2 Point(string target)
        {
            string[] xy = target.Split(',');
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                return new Vector2(x, y);
            Transform t = Target(target).transform;
            Vector2 p = Centre(t);
            GameObject top = EventSystem.RaycastAll(p).FirstOrDefault();
            if (top == null || !top.transform.IsChildOf(t)) Report(target + " is covered by " + (top == null ? "nothing that takes touches" : PathOf(top.transform)));
            return p;
        }

        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        // ---- the display ----

        /// <summary>The active objects that show something: texts, buttons, input fields, images.</summary>
        public static string Screen(string path = null)
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "--- screen at {0:F2} s ---", Time.time));
            IEnumerable<Transform> tops = path == null ? Runtime.Roots.Where(r => r.activeSelf).Select(r => r.transform).ToList() : Matches(path);
            foreach (Transform t in tops) Print(t, 0, sb);
            foreach (string g in GUI.drawn) sb.AppendLine(g);
            return sb.ToString();
        }

        static bool Shows(Transform t) => Active(t).Any(d => d.gameObject.GetComponent<Graphic>() != null || d.gameObject.GetComponent<Selectable>() != null);

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf || !Shows(t)) return;
            sb.Append(' ', depth * 2).Append(t.name);
            GameObject go = t.gameObject;
            if (go.GetComponent<InputField>() is InputField field) sb.Append(" [input \"").Append(field.text).Append("\"]");
            else if (go.GetComponent<Button>() is Button b) sb.Append(b.enabled && b.interactable ? " [button]" : " [button, off]");
            if (go.GetComponent<Text>() is Text text && text.enabled) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            if (go.GetComponent<Image>() is Image image && image.enabled)
            {
                if (image.sprite != null) sb.Append(" <").Append(image.sprite.name).Append('>');
                if (image.color != Color.white) sb.Append(" #").Append(Hex(image.color));
                Vector2 size = ((RectTransform)t).sizeDelta;
                if (size != t.initialSize) sb.Append(string.Format(CultureInfo.InvariantCulture, " size {0:F0}x{1:F0}", size.x, size.y));
            }
            sb.AppendLine();
            foreach (Transform child in t.children.ToArray()) Print(child, depth + 1, sb);
        }

        static string Hex(Color c)
        {
            int B(float v) => Mathf.Clamp(Mathf.RoundToInt(v * 255), 0, 255);
            return $"{B(c.r):X2}{B(c.g):X2}{B(c.b):X2}{B(c.a):X2}";
        }
    }
}
