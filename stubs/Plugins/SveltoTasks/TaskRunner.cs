// Stand-in for the Svelto.Tasks asset's TaskRunner: runs an enumerator task one step a frame on the engine's frame loop.
using System.Collections;
using UnityEngine;

namespace Svelto.Tasks
{
    public class TaskRunner
    {
        private static TaskRunner _instance;
        public static TaskRunner Instance => _instance ?? (_instance = new TaskRunner());

        private TaskRunnerBehaviour _runner;

        /// <summary>Starts the task as a coroutine of the runner object (made on first use).</summary>
        public void Run(IEnumerator task, bool mainThread = true)
        {
            if (_runner == null)
                _runner = new GameObject("TaskRunner").AddComponent<TaskRunnerBehaviour>();
            _runner.StartCoroutine(task);
        }

        private class TaskRunnerBehaviour : MonoBehaviour
        {
        }
    }
}
