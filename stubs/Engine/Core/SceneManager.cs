// Stand-in for the Unity engine (UnityEngine.SceneManagement: Scene, LoadSceneMode, SceneManager): plain headless
// version for this project. A scene is the list of root component types EngineHost.RegisterScene gave; loading it
// builds one root object per type. Loads happen at the end of the frame, as in the engine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal string nameValue;

        public string name => nameValue;
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Type[]>> scenes = new List<KeyValuePair<string, Type[]>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { nameValue = Engine.activeSceneName };

        // The index is the order of EngineHost.RegisterScene.
        public static void LoadScene(int sceneBuildIndex) =>
            LoadScene(sceneBuildIndex >= 0 && sceneBuildIndex < scenes.Count ? scenes[sceneBuildIndex].Key : "#" + sceneBuildIndex);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        internal static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.step = () =>
            {
                LoadNow(sceneName, mode);
                return true;
            };
            Engine.operations.Add(op);
        }

        // Progress reaches 0.9 after a frame; the scene is loaded the frame after, once allowSceneActivation is true.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            int frames = 0;
            op.step = () =>
            {
                // Progress jumps straight to 0.9 on the first step. In Unity it rises in steps as
                // the scene loads.
                op.progressValue = 0.9f;
                if (++frames < 2 || !op.allowSceneActivation)
                {
                    return false;
                }
                LoadNow(sceneName, mode);
                return true;
            };
            Engine.operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.step = () =>
            {
                // Destroys the scene's root objects even when it is the only scene loaded. Unity
                // refuses to unload the last loaded scene.
                Unload(sceneName);
                return true;
            };
            Engine.operations.Add(op);
            return op;
        }

        internal static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            // A scene is found only by the exact name given to EngineHost.RegisterScene. Unity's
            // LoadScene also accepts the scene's path.
            int index = scenes.FindIndex(s => s.Key == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.objects.ToArray())
                {
                    if (!go.destroyed && !go.stored && !go.dontDestroyOnLoad && go.transform.parent == null)
                    {
                        Engine.DestroyNow(go);
                    }
                }
                Engine.activeSceneName = sceneName;
                Time.LevelLoaded();
            }
            var roots = new List<GameObject>();
            foreach (Type type in scenes[index].Value)
            {
                GameObject go = Serialization.BuildStored(type.Name, type);
                go.sceneName = sceneName;
                roots.Add(go);
            }
            foreach (GameObject go in roots)
            {
                go.stored = false;
            }
            foreach (GameObject go in roots)
            {
                Engine.ActivateTree(go);
            }
            Engine.Guard(() => sceneLoaded?.Invoke(new Scene { nameValue = sceneName }, mode));
        }

        private static void Unload(string sceneName)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.destroyed && !go.stored && !go.dontDestroyOnLoad && go.transform.parent == null && go.sceneName == sceneName)
                {
                    Engine.DestroyNow(go);
                }
            }
        }
    }
}
