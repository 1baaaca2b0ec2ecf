// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): plain headless version for this project.
// No assets are shipped: a prefab path gets a stored template whose root component is the class named by the
// path's last part (or the type EngineHost.RegisterPrefab gave); a TextAsset is read from a Resources folder under
// the game's src/ if the file is there; other assets (Sprite, Texture2D, ...) are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        // A blank placeholder.
        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text => Encoding.UTF8.GetString(m_Bytes);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Type> registeredPrefabs = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, GameObject> s_Templates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, Type> s_ComponentTypes;
        private static int s_AssemblyCount;
        private static List<string> s_Folders;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        private static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                TextAsset text = ReadTextAsset(path);
                if (text != null || type == typeof(TextAsset))
                {
                    return text;
                }
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject template = Template(path);
                return typeof(Component).IsAssignableFrom(type) ? template?.GetComponent(type) : template;
            }
            if (type.IsAbstract)
            {
                return null;
            }
            string key = type.FullName + ":" + path;
            if (!s_Assets.TryGetValue(key, out Object asset))
            {
                asset = Serialization.Placeholder(type, LastPart(path));
                s_Assets[key] = asset;
            }
            return asset;
        }

        // Only text files of a Resources folder can be listed; nothing else is shipped.
        public static Object[] LoadAll(string path)
        {
            var list = new List<Object>();
            foreach (string folder in Folders())
            {
                string dir = Path.Combine(folder, path);
                if (Directory.Exists(dir))
                {
                    foreach (string file in Directory.GetFiles(dir))
                    {
                        list.Add(new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) });
                    }
                }
            }
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The asset is loaded and the request finished at once, so the request is already done
            // when it is returned. In Unity a ResourceRequest finishes on a later frame.
            var request = new ResourceRequest { assetValue = Load(path, typeof(T)) };
            request.Finish();
            return request;
        }

        /// <summary>
        /// Frees nothing and returns an operation that is already done. Unity unloads assets that
        /// nothing references over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();

        internal static string LastPart(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            return p.Substring(p.LastIndexOf('/') + 1);
        }

        // The stored prefab template for the path, made once; null when no type fits.
        internal static GameObject Template(string path)
        {
            if (s_Templates.TryGetValue(path, out GameObject template) && !Object.IsNull(template))
            {
                return template;
            }
            string name = LastPart(path);
            if (!registeredPrefabs.TryGetValue(path, out Type rootType) && !registeredPrefabs.TryGetValue(name, out rootType))
            {
                rootType = FindComponentType(name);
            }
            if (rootType == null)
            {
                // Logs a warning when no prefab type fits the path. Unity's Resources.Load just
                // returns null for a missing asset.
                Debug.LogWarning("Resources.Load: no prefab for '" + path + "'");
                return null;
            }
            template = Serialization.BuildStored(name, rootType);
            s_Templates[path] = template;
            return template;
        }

        // A component class of that simple (or full) name in any loaded assembly.
        internal static Type FindComponentType(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_ComponentTypes == null || s_AssemblyCount != assemblies.Length)
            {
                s_AssemblyCount = assemblies.Length;
                s_ComponentTypes = new Dictionary<string, Type>();
                foreach (Assembly assembly in assemblies)
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type t in types)
                    {
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                        {
                            // A game class wins over an engine class of the same simple name.
                            if (!s_ComponentTypes.TryGetValue(t.Name, out Type seen) || Serialization.IsEngineType(seen))
                            {
                                s_ComponentTypes[t.Name] = t;
                            }
                            s_ComponentTypes[t.FullName] = t;
                        }
                    }
                }
            }
            return s_ComponentTypes.TryGetValue(name, out Type type) ? type : null;
        }

        private static TextAsset ReadTextAsset(string path)
        {
            foreach (string folder in Folders())
            {
                string baseName = Path.Combine(folder, path);
                // The empty extension also lets a path that already ends in the file's extension
                // load. In Unity the path must leave the extension out, or nothing loads.
                foreach (string ext in new[] { "", ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" })
                {
                    if (File.Exists(baseName + ext))
                    {
                        return new TextAsset(File.ReadAllBytes(baseName + ext)) { name = LastPart(path) };
                    }
                }
            }
            return null;
        }

        // The Resources folders under the game's src/ (looked for from the working directory and the program folder up).
        private static List<string> Folders()
        {
            if (s_Folders != null)
            {
                return s_Folders;
            }
            s_Folders = new List<string>();
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string src = Path.Combine(dir.FullName, "src");
                    if (File.Exists(Path.Combine(dir.FullName, "Game.csproj")) && Directory.Exists(src))
                    {
                        foreach (string folder in Directory.GetDirectories(src, "Resources", SearchOption.AllDirectories))
                        {
                            if (!s_Folders.Contains(folder))
                            {
                                s_Folders.Add(folder);
                            }
                        }
                        break;
                    }
                }
            }
            return s_Folders;
        }
    }
}
