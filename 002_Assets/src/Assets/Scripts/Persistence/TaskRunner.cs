using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Persistence
{
    /// <summary>
    /// Runs data tasks written as coroutines on the frame loop, one step a frame, from a hidden
    /// object of its own.
    /// </summary>
    public class TaskRunner : MonoBehaviour
    {
        private static TaskRunner _instance;

        public static TaskRunner Instance => _instance != null ? _instance : (_instance = new GameObject(nameof(TaskRunner)).AddComponent<TaskRunner>());

        /// <summary>
        /// Starts the task; it keeps running when the app loses focus.
        /// </summary>
        public void Run(IEnumerator task, bool runInBackground)
        {
            if (runInBackground)
            {
                Application.runInBackground = true;
            }
            StartCoroutine(task);
        }
    }
}
