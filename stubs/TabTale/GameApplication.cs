// Stand-in for the maker's application object (TabTale.GameApplication) and its scene manager.
using System;
using System.Collections;
using UnityEngine;

namespace TabTale
{
    public class GameApplication : MonoBehaviour
    {
        static GameApplication instance;
        SceneManager sceneManager;

        // Created on demand on a DontDestroyOnLoad object; the stand-in services run their frame work on it.
        public static GameApplication Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("GameApplication");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<GameApplication>();
                }
                return instance;
            }
        }

        public SceneManager SceneManager
        {
            get { return sceneManager ?? (sceneManager = new SceneManager()); }
        }

        // Runs an action two frames later (the stand-in services answer this way).
        internal static void Soon(Action action) { Instance.StartCoroutine(Later(action)); }

        static IEnumerator Later(Action action)
        {
            yield return null;
            yield return null;
            action();
        }
    }

    public class SceneManager
    {
        public event Action<string> SceneLoaded;

        // Loads through the engine stand-in's scene table, then reports the loaded scene.
        public void SwitchScene(string sceneName)
        {
            SceneLoader.Load(sceneName);
            if (SceneLoaded != null) SceneLoaded(sceneName);
        }
    }
}
