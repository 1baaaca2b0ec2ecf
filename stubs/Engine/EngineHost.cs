// Stand-in for the Unity engine (the player: scene table, frame loop and input): plain headless version for this
// project. start/ registers the scenes and prefabs, then Run loads the first scene and plays frames while it reads
// commands, one a line: wait S | tap Type.Method [args] | tap Name | type Name text | back | background | screen | quit.
// `type Name text` on a dropdown picks the entry with that text; on a slider it sets that value.
// `tap Name` clicks the Button (or Toggle, or other clickable control) on that object, or presses the screen there when
// it has none. `tap Path/Type.Method` calls the method on the component of the object at that path (a name or path end
// as for `tap Name`).
// Each command ends with a line "> done" or "! <error>".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static event Action OnFrame;

        // Text added by the `screen` command (start/ prints the open menu and popups).
        public static Func<string> ScreenExtra;

        public static void RegisterScene(string sceneName, params Type[] rootComponents)
        {
            SceneManager.scenes.RemoveAll(s => s.Key == sceneName);
            SceneManager.scenes.Add(new KeyValuePair<string, Type[]>(sceneName, rootComponents));
        }

        public static void SetSerialized(Type componentType, string fieldName, object value)
        {
            if (!Serialization.overrides.TryGetValue(componentType, out Dictionary<string, object> fields))
            {
                fields = new Dictionary<string, object>();
                Serialization.overrides[componentType] = fields;
            }
            fields[fieldName] = value;
        }

        // A scene or prefab holds these components too on the object made for that serialized field (for an array
        // or list, on each element's object); with no field (null), on every object holding such a component.
        public static void AddComponents(Type componentType, string fieldName, params Type[] components) =>
            Serialization.extraComponents.Add(new KeyValuePair<Type, KeyValuePair<string, Type[]>>(componentType, new KeyValuePair<string, Type[]>(fieldName, components)));

        // A scene or prefab holds this many elements in that serialized array or list of components or assets (else empty).
        public static void SetElementCount(Type componentType, string fieldName, int count) =>
            Serialization.elementCounts.Add(new KeyValuePair<Type, KeyValuePair<string, int>>(componentType, new KeyValuePair<string, int>(fieldName, count)));

        // The same, and fill sets element i's own serialized values (e.g. its number).
        public static void SetElementCount(Type componentType, string fieldName, int count, Action<Component, int> fill)
        {
            SetElementCount(componentType, fieldName, count);
            Serialization.elementFills.Add(new KeyValuePair<Type, KeyValuePair<string, Action<Component, int>>>(componentType, new KeyValuePair<string, Action<Component, int>>(fieldName, fill)));
        }

        // A scene or prefab holds count children under the object made for that serialized field, each with a
        // childType component; fill (if given) sets child i's own serialized values, e.g. its number.
        public static void AddChildren(Type componentType, string fieldName, Type childType, int count, Action<Component, int> fill = null) =>
            Serialization.childSets.Add(new Serialization.ChildSet { OwnerType = componentType, FieldName = fieldName, ChildType = childType, Count = count, Fill = fill });

        // The Animator made for that serialized field has a controller with these states (short names, base layer),
        // in the order its exit-time transitions go through them.
        public static void SetAnimatorStates(Type componentType, string fieldName, params string[] stateNames) =>
            Serialization.animatorStates.Add(new KeyValuePair<Type, KeyValuePair<string, string[]>>(componentType, new KeyValuePair<string, string[]>(fieldName, stateNames)));

        // The Animator made for that serialized field has a controller whose transitions on these parameters (a trigger
        // set, or a bool set true) lead to these states: parameter name and state short name (base layer), pairwise.
        // With no field (null), and for SetAnimatorStates too: the Animator AddComponents put on the component's object.
        public static void SetAnimatorTransitions(Type componentType, string fieldName, params string[] parametersAndStates) =>
            Serialization.animatorTransitions.Add(new KeyValuePair<Type, KeyValuePair<string, string[]>>(componentType, new KeyValuePair<string, string[]>(fieldName, parametersAndStates)));

        // The Animator on the object made for that serialized field plays each state for that many seconds (its
        // normalizedTime runs up to 1 over them) instead of finishing it at once: for code that waits on time in a state.
        public static void SetAnimatorSeconds(Type componentType, string fieldName, float seconds) =>
            FillObject(componentType, fieldName, go =>
            {
                Animator animator = go.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.stateSeconds = seconds;
                }
            });

        // In a scene or prefab that serialized field refers to the object of another field of the same component
        // (e.g. a banner parent that is also the paging grid), with a component of the field's type on it. withField
        // "a.b" names field b of the component in field a; "" is the component's own object.
        public static void ShareObject(Type componentType, string fieldName, string withField) =>
            Serialization.sharedObjects.Add(new KeyValuePair<Type, KeyValuePair<string, string>>(componentType, new KeyValuePair<string, string>(fieldName, withField)));

        // The object made for that serialized field is given values by fill once it is built, before any Awake (values
        // that only this scene or prefab holds there, such as a slider's range).
        public static void FillObject(Type componentType, string fieldName, Action<GameObject> fill) =>
            Serialization.objectFills.Add(new KeyValuePair<Type, KeyValuePair<string, Action<GameObject>>>(componentType, new KeyValuePair<string, Action<GameObject>>(fieldName, fill)));

        // The Button made for that serialized field calls that method of the component when clicked: the call the editor
        // wires in a scene or prefab (a persistent call), which a copy keeps, bound to the copy's component.
        public static void AddClick(Type componentType, string fieldName, string methodName) =>
            FillObject(componentType, fieldName, go => go.GetComponent<Button>().onClick.persistentCalls.Add(
                Delegate.CreateDelegate(typeof(Events.UnityAction), go.transform.parent.gameObject.GetComponent(componentType), methodName)));

        public static void RegisterPrefab(string resourcesPath, Type rootComponent) =>
            Resources.registeredPrefabs[resourcesPath] = rootComponent;

        internal static void RaiseFrame() => OnFrame?.Invoke();

        public static int Run(string firstScene, TextReader input, TextWriter output)
        {
            Application.urlWriter = output;
            SceneManager.LoadNow(firstScene, LoadSceneMode.Single);
            RunFrames(1);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                string error;
                try
                {
                    error = Execute(command, rest, output);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                output.WriteLine(error == null ? "> done" : "! " + error);
                output.Flush();
                if (command == "quit")
                {
                    break;
                }
            }
            return 0;
        }

        // Returns null when the command worked, else the error text.
        private static string Execute(string command, string rest, TextWriter output)
        {
            switch (command)
            {
                case "wait":
                    RunFrames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Time.FrameSeconds));
                    return null;
                case "tap":
                    return Tap(rest);
                case "type":
                    return TypeText(rest);
                case "back":
                    Input.escapeFrame = Time.frameCount + 1;
                    RunFrames(1);
                    return null;
                case "background":
                    // Sent to the background and back, as a phone does: OnApplicationPause(true), then (false).
                    Engine.Pause(true);
                    Engine.Pause(false);
                    RunFrames(1);
                    return null;
                case "screen":
                    PrintScreen(output);
                    return null;
                case "quit":
                    return null;
                default:
                    return "unknown command: " + command;
            }
        }

        private static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // A frame of the engine lasts real time, in which the game's own worker threads (FileIO's asynchronous
                // reads and writes of downloaded files) get on; each frame here leaves them a millisecond. Virtual time
                // is not changed by it.
                System.Threading.Thread.Sleep(1);
                try
                {
                    Engine.Frame();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // ---- tap ----

        private static string Tap(string rest)
        {
            List<string> words = Split(rest);
            if (words.Count == 0)
            {
                return "tap what?";
            }
            int dot = words[0].LastIndexOf('.');
            int slash = dot > 0 ? words[0].LastIndexOf('/', dot) : -1;
            string path = slash > 0 ? words[0].Substring(0, slash) : null;
            Type type = dot > 0 ? Resources.FindComponentType(words[0].Substring(slash + 1, dot - slash - 1)) : null;
            if (type == null)
            {
                return TapButton(rest);
            }
            string methodName = words[0].Substring(dot + 1);
            Component target = FindLive(type, path);
            if (target == null)
            {
                return "no active " + type.Name + (path == null ? "" : " on " + path);
            }
            string[] args = words.GetRange(1, words.Count - 1).ToArray();
            MethodInfo method = FindMethod(type, methodName, args.Length);
            if (method == null)
            {
                return type.Name + " has no method " + methodName + " taking " + args.Length + " argument(s)";
            }
            ParameterInfo[] ps = method.GetParameters();
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].HasDefaultValue ? ps[i].DefaultValue : null;
            }
            object result;
            try
            {
                result = method.Invoke(method.IsStatic ? null : target, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                RunFrames(1);
                return "exception in " + type.Name + "." + methodName + ": " + (e.InnerException ?? e).Message;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
            }
            RunFrames(1);
            return null;
        }

        // The live component of that type on an active object (at that path, if given), the latest made first.
        private static Component FindLive(Type type, string path = null)
        {
            for (int i = Engine.objects.Count - 1; i >= 0; i--)
            {
                GameObject go = Engine.objects[i];
                if (!go.destroyed && go.activeInHierarchy && (path == null || go.transform.Matches(path)) && go.GetComponent(type) is Component c)
                {
                    return c;
                }
            }
            return null;
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo fallback = null;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    int required = Array.FindAll(ps, p => !p.HasDefaultValue).Length;
                    if (ps.Length == argCount)
                    {
                        return m;
                    }
                    if (fallback == null && argCount >= required && argCount <= ps.Length)
                    {
                        fallback = m;
                    }
                }
            }
            return fallback;
        }

        private static object Convert(string text, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(string) || t == typeof(object))
            {
                return text;
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, text, true);
            }
            if (t == typeof(bool))
            {
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            return System.Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }

        // Words split at spaces; "double quotes" keep spaces.
        private static List<string> Split(string text)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false;
            bool any = false;
            foreach (char ch in text)
            {
                if (ch == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (ch == ' ' && !quoted)
                {
                    if (any)
                    {
                        words.Add(word.ToString());
                    }
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(ch);
                    any = true;
                }
            }
            if (any)
            {
                words.Add(word.ToString());
            }
            return words;
        }

        // Active objects of that name (or path ending), the latest made first.
        private static List<GameObject> FindObjects(string name)
        {
            var found = new List<GameObject>();
            for (int i = Engine.objects.Count - 1; i >= 0; i--)
            {
                GameObject go = Engine.objects[i];
                if (!go.destroyed && go.activeInHierarchy && go.transform.Matches(name))
                {
                    found.Add(go);
                }
            }
            return found;
        }

        private static string TapButton(string name)
        {
            List<GameObject> found = FindObjects(name);
            if (found.Count == 0)
            {
                return "no active object " + name;
            }
            // A control that takes clicks (a Button, a Toggle, a control of the game's own such as UtilButton).
            List<Selectable> all = found.ConvertAll(go => go.GetComponents<Selectable>().FirstOrDefault(c => c is IPointerClickHandler)).FindAll(b => b != null);
            List<Selectable> buttons = all.FindAll(b => b.isActiveAndEnabled);
            if (buttons.Count == 0 && all.Count > 0)
            {
                // A switched-off Button takes no click.
                return name + " is not interactable";
            }
            if (buttons.Count == 0)
            {
                // No button there: a bare press on the screen (Input.GetMouseButtonDown(0) in the next frame).
                Input.mouseDownFrame = Time.frameCount + 1;
                RunFrames(1);
                return null;
            }
            Selectable button = buttons.Find(b => b.IsInteractable());
            if (button == null)
            {
                return name + " is not interactable";
            }
            return RunAndFrame(() => ((IPointerClickHandler)button).OnPointerClick(new PointerEventData()), name + " click");
        }

        // Runs what a command does, then one frame; an exception is logged and answered.
        private static string RunAndFrame(Action action, string what)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                RunFrames(1);
                return "exception in " + what + ": " + e.Message;
            }
            RunFrames(1);
            return null;
        }

        // ---- type ----

        private static string TypeText(string rest)
        {
            int space = rest.IndexOf(' ');
            string name = space < 0 ? rest : rest.Substring(0, space);
            string text = space < 0 ? "" : rest.Substring(space + 1);
            InputField field = FindObjects(name).ConvertAll(go => go.GetComponent<InputField>()).Find(f => f != null);
            if (field == null)
            {
                // A slider there: move it to that value (its events fire as the value changes).
                Slider slider = FindObjects(name).ConvertAll(go => go.GetComponent<Slider>()).Find(d => d != null);
                if (slider != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
                {
                    return RunAndFrame(() => slider.value = number, name + " events");
                }
                // A dropdown there: pick the entry with that text (its events fire as the value changes).
                Dropdown dropdown = FindObjects(name).ConvertAll(go => go.GetComponent<Dropdown>()).Find(d => d != null);
                int index = dropdown == null ? -1 : dropdown.options.FindIndex(o => o.text == text);
                if (index < 0)
                {
                    return dropdown == null ? "no InputField or Dropdown on " + name : "no entry " + text + " in " + name;
                }
                return RunAndFrame(() => dropdown.value = index, name + " events");
            }
            return RunAndFrame(() =>
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            }, name + " events");
        }

        // ---- screen ----

        private static void PrintScreen(TextWriter output)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.destroyed && !go.stored && go.transform.parent == null)
                {
                    PrintTexts(go, output);
                }
            }
            string extra = ScreenExtra?.Invoke();
            if (!string.IsNullOrEmpty(extra))
            {
                output.WriteLine(extra.TrimEnd());
            }
        }

        private static void PrintTexts(GameObject go, TextWriter output)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Text t in go.GetComponents<Text>())
            {
                if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
                {
                    output.WriteLine(go.transform.Path + ": " + t.text.Replace("\r\n", "\\n").Replace("\n", "\\n"));
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                PrintTexts(child.gameObject, output);
            }
        }
    }
}
