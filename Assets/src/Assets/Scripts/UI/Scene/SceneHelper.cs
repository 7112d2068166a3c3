/*
 * Loads, finds and swaps Unity scenes by name, always loading additively. Both
 * EnsureLogicSceneLoaded variants load the logic scene only when it isn't already loaded and then
 * invoke the completion callback. The async variant first awaits the load operation and a short
 * delay. ActiveSceneSwapDeterminator forwards to ActiveSceneSwap, which loads the new scene,
 * unloads the old one and then makes the new scene active, reporting progress through the unload
 * and load callbacks.
 */
using System;
using System.Threading.Tasks;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.Scene
{
    public class SceneHelper
    {
        public static async Task EnsureLogicSceneLoadedAsync(Action complete = null)
        {
            // If the scene is already loaded, the callback still runs, so callers can rely on it
            // either way.
            if (IsSceneLoaded(SceneNames.Logic))
            {
                complete?.Invoke();
                return;
            }

            var asyncOperation = SceneManager.LoadSceneAsync(SceneNames.Logic,LoadSceneMode.Additive);
            await asyncOperation;

            // Wait for a frame to allow all Awake/Start methods to execute
            await Task.Delay(1);
            
            complete?.Invoke();
        }
        public static void EnsureLogicSceneLoaded(Action complete = null)
        {
            if (IsSceneLoaded(SceneNames.Logic))
            {
                complete?.Invoke();
                return;
            }

            // Unity completes a LoadScene call in the next frame, so when complete runs here the
            // scene has been requested but is not yet loaded.
            SceneManager.LoadScene(SceneNames.Logic,LoadSceneMode.Additive);
            complete?.Invoke();
        }
        public static bool IsSceneLoaded(string sceneName)
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                // Both the name and isLoaded must match, so a scene that is still loading does not
                // count.
                if(scene.name.Equals(sceneName) && scene.isLoaded)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Returns the first scene with a matching name, whether or not it has finished loading.
        /// Returns the default, invalid Scene when there is no match.
        /// </summary>
        public static UnityEngine.SceneManagement.Scene GetScene(string sceneName)
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if(scene.name.Equals(sceneName))
                    return scene;
            }
            return default;
        }

        public static async void ActiveSceneSwapDeterminator(string loadSceneName, string unloadSceneName, Action<AsyncOperation> loadProgress = null, Action<string> loadComplete = null, Action<string> unloadComplete = null)
        {
            // ActiveSceneSwap is async void, so this call returns before the swap finishes.
            // Callers learn of completion only through the callbacks.
            ActiveSceneSwap(loadSceneName, unloadSceneName, loadProgress, loadComplete, unloadComplete);
        }
        
        private static async void ActiveSceneSwap(string loadSceneName, string unloadSceneName, Action<AsyncOperation> loadProgress = null, Action<string> loadComplete = null, Action<string> unloadComplete = null)
        {
            SceneManager.LoadScene(loadSceneName, LoadSceneMode.Additive);

            // Setting the active scene waits until the old scene's unload has completed.
            await SceneManager.UnloadSceneAsync(unloadSceneName);
            unloadComplete?.Invoke(unloadSceneName);

            // Callbacks fire in this order: unloadComplete first, then loadComplete after the new
            // scene is made active.
            SceneManager.SetActiveScene(GetScene(loadSceneName));
            loadComplete?.Invoke(loadSceneName);
        }
        
        private static async void ActiveSceneSwapAsync(string loadSceneName, string unloadSceneName, Action<AsyncOperation> loadProgress = null, Action<string> loadComplete = null, Action<string> unloadComplete = null)
        {
            await Task.Run(async () =>
            {
                await new WaitForUpdate();
                var sceneLoad = SceneManager.LoadSceneAsync(loadSceneName, LoadSceneMode.Additive);

                while (!sceneLoad.isDone)
                {
                    loadProgress?.Invoke(sceneLoad);
                    await new WaitForUpdate();
                    if (sceneLoad.progress >= 0.9f)
                    {
                        sceneLoad.allowSceneActivation = true;
                        await SceneManager.UnloadSceneAsync(unloadSceneName);
                        unloadComplete?.Invoke(unloadSceneName);
                    }
                }

                SceneManager.SetActiveScene(GetScene(loadSceneName));
                loadComplete?.Invoke(loadSceneName);
            });
        }
    }
}
