// Stand-in for the Unity engine: UnityEngine.SceneManagement. The build's scene list is read from
// ProjectSettings/EditorBuildSettings.txt (one scene name a line, in build-index order). A load takes
// effect at the end of the frame, when sceneLoaded lets the host build the scene's objects.
using System;
using System.IO;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Empty in this stub, unlike Unity's AsyncOperation, which has isDone, progress and
    /// allowSceneActivation; nothing here can be polled.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public static class SceneManager
    {
        static string[] buildScenes;
        static Scene active = new Scene { name = "", buildIndex = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static string[] BuildScenes
        {
            get
            {
                if (buildScenes == null)
                    buildScenes = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "EditorBuildSettings.txt"));
                return buildScenes;
            }
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            // Only an exact name in the list matches in this stub, unlike Unity, which also
            // accepts a scene's path.
            if (Array.IndexOf(BuildScenes, sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        internal static Scene Activate(string sceneName)
        {
            active = new Scene { name = sceneName, buildIndex = Array.IndexOf(BuildScenes, sceneName) };
            return active;
        }

        internal static void RaiseSceneLoaded(Scene scene)
        {
            if (sceneLoaded != null) sceneLoaded(scene, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene { name = "", buildIndex = -1 };
            sceneLoaded = null;
        }
    }
}
