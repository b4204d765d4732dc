// Stand-in only (not in Unity): the typed console that stands in for the screen, the touch input and the scene's wired button events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    // One command a line: click NAME, type NAME TEXT, key KEYCODE, call NAME METHOD [ARGS], wait SECONDS, show, quit.
    // After a command the frames of settleSeconds run, then the screen's lines that changed are printed
    // ("+" appeared, "-" went), or the whole screen when another scene was loaded.
    public static class TypedConsole
    {
        public static TextWriter output = Console.Out;
        public static float settleSeconds = 1f;

        static List<string> s_Shown = new List<string>();
        static string s_ShownScene;

        // Runs one command line and the frames after it; false for quit.
        public static bool Execute(string line)
        {
            // The split stops at three pieces, so the TEXT of type keeps its spaces.
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            output.WriteLine("> " + line.Trim());
            string arg = words.Length > 1 ? words[1] : null;
            string rest = words.Length > 2 ? words[2] : "";
            float seconds = settleSeconds;
            string error = null;
            switch (words[0])
            {
                case "quit":
                    return false;
                case "show":
                    Show();
                    return true;
                case "wait":
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) error = "wait SECONDS";
                    break;
                case "click":
                    error = Click(arg);
                    break;
                case "type":
                    error = Type(arg, rest);
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(arg, true, out key)) Input.PressKey(key);
                    else error = "no key " + arg;
                    break;
                case "call":
                    error = Call(arg, rest);
                    break;
                default:
                    error = "commands: click NAME, type NAME TEXT, key KEYCODE, call NAME METHOD [ARGS], wait SECONDS, show, quit";
                    break;
            }
            // An error skips the frames, so no game time passes for a mistyped command.
            if (error != null)
            {
                output.WriteLine("! " + error);
                return true;
            }
            Engine.Run(seconds);
            PrintChanges();
            return true;
        }

        // Prints the active texts, input fields and buttons of the screen.
        public static void Show()
        {
            s_ShownScene = SceneManager.GetActiveScene().name;
            s_Shown = Screen();
            output.WriteLine("[screen " + s_ShownScene + "]");
            foreach (string line in s_Shown) output.WriteLine("  " + line);
        }

        // "name: text" for a text, "name: <text>" for an input field, "[name]" for a button; in hierarchy order.
        public static List<string> Screen()
        {
            List<string> lines = new List<string>();
            foreach (GameObject root in Engine.SceneRoots()) Collect(root, lines);
            return lines;
        }

        static void PrintChanges()
        {
            if (SceneManager.GetActiveScene().name != s_ShownScene)
            {
                Show();
                return;
            }
            List<string> now = Screen();
            List<string> gone = new List<string>(s_Shown);
            List<string> came = new List<string>();
            foreach (string line in now)
            {
                // Remove takes one copy at a time: a line shown twice before and once now prints
                // one "-".
                if (!gone.Remove(line)) came.Add(line);
            }
            foreach (string line in gone) output.WriteLine("- " + line);
            foreach (string line in came) output.WriteLine("+ " + line);
            s_Shown = now;
        }

        static void Collect(GameObject go, List<string> lines)
        {
            if (!go.activeSelf) return;
            foreach (Component c in go.m_Components)
            {
                Behaviour b = c as Behaviour;
                if ((object)b != null && !b.enabled) continue;
                string line = Describe(c);
                if (line != null) lines.Add(line);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Collect(child.m_GameObject, lines);
        }

        static string Describe(Component c)
        {
            string name = c.m_GameObject.name;
            string text = null;
            if (c is Button) return "[" + name + "]";
            if (c is InputField) return name + ": <" + ((InputField)c).text + ">";
            if (c is TMP_InputField) return name + ": <" + ((TMP_InputField)c).text + ">";
            if (c is Text) text = ((Text)c).text;
            if (c is TMP_Text) text = ((TMP_Text)c).text;
            return string.IsNullOrEmpty(text) ? null : name + ": " + text.Replace("\n", " / ");
        }

        // The first active object named name that has a T.
        static T Find<T>(string name) where T : Component
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.m_Destroyed || go.name != name || !go.activeInHierarchy) continue;
                T c = go.GetComponent<T>();
                if ((object)c != null) return c;
            }
            return null;
        }

        static string Click(string name)
        {
            Button button = Find<Button>(name);
            if ((object)button == null) return "no active button " + name;
            if (!button.IsInteractable()) return name + " is not interactable";
            return Guard(() => button.onClick.Invoke());
        }

        static string Type(string name, string text)
        {
            InputField field = Find<InputField>(name);
            if ((object)field != null) return Guard(() => field.text = text);
            TMP_InputField tmpField = Find<TMP_InputField>(name);
            if ((object)tmpField != null) return Guard(() => tmpField.text = text);
            return "no active input field " + name;
        }

        // A public method of a component on the object named (or else tagged) name, as a button wired in a scene calls it.
        static string Call(string name, string rest)
        {
            string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "call NAME METHOD [ARGS]";
            GameObject go = null;
            foreach (GameObject g in Engine.objects)
            {
                if (!g.m_Destroyed && g.name == name && g.activeInHierarchy)
                {
                    go = g;
                    break;
                }
            }
            if ((object)go == null) go = GameObject.FindGameObjectWithTag(name);
            if ((object)go == null) return "no active object named or tagged " + name;
            string[] args = new string[words.Length - 1];
            Array.Copy(words, 1, args, 0, args.Length);
            foreach (Component c in go.m_Components.ToArray())
            {
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    object[] values;
                    // The first public method whose name matches and whose parameters all convert
                    // from the words is called, and the search stops there.
                    if (m.Name != words[0] || !TryConvert(m.GetParameters(), args, out values)) continue;
                    return Guard(() =>
                    {
                        IEnumerator routine = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, values, null) as IEnumerator;
                        if (routine != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(routine);
                    });
                }
            }
            return "no public method " + words[0] + " taking " + args.Length + " argument(s) on " + name;
        }

        static bool TryConvert(ParameterInfo[] ps, string[] args, out object[] values)
        {
            values = new object[ps.Length];
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                try
                {
                    values[i] = t.IsEnum ? Enum.Parse(t, args[i], true) : Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        // What the game throws is logged and kept, as for a message; the run goes on.
        static string Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
            return null;
        }
    }
}
