/*
 * Sets up a modal circular progress dialog and a per-frame routine that animates its indicator in
 * a loop.
 */
using System.Collections;
using MaterialUI;
using RalbeVia;
using UnityEngine;

namespace Assets.Scripts.Sync
{
    public class SyncViewDialogs
    {
        public static DialogProgress HitchProgressMonitor;

        //threaded animation
        private static Coroutine _spinner;

        /// <summary>
        /// Must run before SpinnerRoutine, which reads HitchProgressMonitor; the dialog is kept
        /// when hidden so it can be shown again.
        /// </summary>
        public static void DebugDialogueInit()
        {
            HitchProgressMonitor = DialogManager.CreateProgressCircular();
            HitchProgressMonitor.titleSection.SetTitle("Thread Hitch Dialog");
            HitchProgressMonitor.progressIndicator.SetProgress(0);
            HitchProgressMonitor.destroyOnHide = false;
            HitchProgressMonitor.isModal = true;
        }

        /// <summary>
        /// Adds the frame time to progress each frame and wraps to 0 once it passes 1, so one sweep
        /// takes about a second.
        /// </summary>
        private static IEnumerator SpinnerRoutine()
        {
            var progress = 0f;
            while(Application.isPlaying)
            {
                yield return null;
                HitchProgressMonitor.progressIndicator.SetProgress(progress += Time.deltaTime, false);
                if(progress > 1)
                    progress = 0;
            }
        }
    }
}
