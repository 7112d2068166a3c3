/*
 * Queues dialog display actions and shows them one at a time, lowest weight first, through a
 * coroutine hosted on the MaterialUI DialogManager component. Add stores each action with its
 * weight, re-sorts the shared static queue and starts the runner if none is active. Every half
 * second the runner invokes the front action, but only when no child of the dialog manager is
 * active, so a new dialog waits until the previous one has closed. The queue, the manager
 * reference and the runner handle are static and shared by all callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MaterialUI;
using UnityEngine;

namespace Assets.Scripts.UI.Helpers
{
    public class DialogManagerTool
    {
        private static readonly List<ModalWrapper> _pendingModals = new List<ModalWrapper>();
        private static DialogManager _dialogManagerMonoBehaviour;
        private static Coroutine _runner;

        public enum QueuePriority
        {
            Low    = 100
          , Medium  = 50
          , High  = 0
        }
        
        public static void Add(System.Action displayAction, QueuePriority priority = QueuePriority.Medium)
        {
            Add(displayAction,(int)priority);
        }
        
        public static void Add(System.Action displayAction, int weight)
        {
            if (_dialogManagerMonoBehaviour == null)
            {
                // The component is cached here because StartShowRunner needs it to host the
                // coroutine.
                _dialogManagerMonoBehaviour = DialogManager.rectTransform.GetComponent<DialogManager>();
            }
            
            _pendingModals.Add(new ModalWrapper { ShowAction = displayAction, Weight = weight});
            // Sorts ascending, so High (0) is shown before Medium (50), and Medium before Low
            // (100). List.Sort is not stable, so actions with equal weights may not keep the order
            // they were added in.
            _pendingModals.Sort((a, b) => a.Weight - b.Weight);
            StartShowRunner();
        }

        private static void StartShowRunner()
        {
            // One runner drains the whole queue. While it is running, a later Add only enqueues.
            if (_runner != null)
                return;

            _runner = _dialogManagerMonoBehaviour.StartCoroutine(DoRunnerEnumerator());
        }
        
        private static IEnumerator DoRunnerEnumerator()
        {
            while (_pendingModals.Any())
            {
                yield return new WaitForSeconds(0.5f);
                if (AreChildrenShowing())
                    continue;
                if(_pendingModals.Any() == false)
                    break;
                
                var popUp = _pendingModals.First();
                popUp.ShowAction.Invoke();
                // The action is removed only after it has been invoked, so it stays queued while
                // any earlier dialog is still showing.
                _pendingModals.Remove(popUp);
            }
            // Clearing the handle lets the next Add start a new runner.
            _runner = null;
        }

        /// <summary>
        /// Returns true if any direct child of the manager's transform is active in the hierarchy.
        /// Returns false when no manager has been cached yet.
        /// </summary>
        public static bool AreChildrenShowing()
        {
            if (_dialogManagerMonoBehaviour?.transform == null) return false;
            bool found = false;
            for (int i = 0, Count = _dialogManagerMonoBehaviour.transform.childCount; i < Count; i++)
            {
                var active = _dialogManagerMonoBehaviour.transform.GetChild(i).gameObject.activeInHierarchy;
                found = active || found;
            }
            return found;
        }

        public static void LockDialog(MaterialDialog dialog, bool disableDismiss = true)
        {
            dialog.isModal = true;
            // A non-short-circuit & on bools. The dismiss button is hidden only when the dialog is
            // a DialogAlert and disableDismiss is true.
            if (dialog is DialogAlert& disableDismiss)
            {
                ((DialogAlert)dialog).buttonSection.dismissiveButton.gameObject.SetActive(false);
            }
        }
        
        private class ModalWrapper
        {
            public System.Action ShowAction { get; set;}
            public int Weight { get; set;}
        }
    }
}
