/*
 * Tracks dive ids waiting for download in two observable queues, a normal one and a diagnostic
 * one, plus a map from dive id to start time for finished downloads. One handler registered
 * through AddDiveLogListObserver receives change events from both queues. Every queue operation
 * takes an isDiagnostic flag that picks the queue. Success lookups go by start time value, while
 * removal goes by id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentComponents
{
    public class AgentDownloadManagementCollection
    {
        private readonly ObservableCollection<string> _divesInDownloadQueue = new ObservableCollection<string>();
        private readonly ObservableCollection<string> _divesInDownloadDiagQueue = new ObservableCollection<string>();
        /// <summary>
        /// Keyed by dive id, with the dive's start time as the value.
        /// </summary>
        private readonly Dictionary<string, string> _successfullyDownloaded = new Dictionary<string, string>();

        /// <summary>
        /// Add a handler for CollectionChanged of both download queues
        /// </summary>
        public void AddDiveLogListObserver(NotifyCollectionChangedEventHandler responseAction)
        {
            _divesInDownloadQueue.CollectionChanged += responseAction;
            _divesInDownloadDiagQueue.CollectionChanged += responseAction;
        }

        public void RemoveDiveLogListObserver(NotifyCollectionChangedEventHandler responseAction)
        {
            _divesInDownloadDiagQueue.CollectionChanged -= responseAction;
            _divesInDownloadQueue.CollectionChanged -= responseAction;
        }

        /// <summary>
        /// Duplicates are not rejected, and Remove drops only the first matching entry.
        /// </summary>
        public void Add(string id, bool isDiagnostic = false)
        {
            if (isDiagnostic)
            {
                _divesInDownloadDiagQueue.Add(id);
                return;
            }
            _divesInDownloadQueue.Add(id);
        }
        
        public void Remove(string id, bool isDiagnostic = false)
        {
            if (isDiagnostic)
            {
                _divesInDownloadDiagQueue.Remove(id);
                return;
            }
            _divesInDownloadQueue.Remove(id);
        }

        public string GetFirst(bool isDiagnostic = false)
        {
            // Returns the oldest id still queued, or null when the chosen queue is empty.
            return isDiagnostic ? _divesInDownloadDiagQueue.FirstOrDefault() : _divesInDownloadQueue.FirstOrDefault();
        }

        public bool IsInEitherQueue(string id)
        {
            return IsInDownloadQueue(id) || IsInDiagnosticQueue(id);
        }
        
        public bool IsInDownloadQueue(string id)
        {
            return _divesInDownloadQueue.Contains(id);
        }

        public bool IsInDiagnosticQueue(string id)
        {
            return _divesInDownloadDiagQueue.Contains(id);
        }

        public void Clear()
        {
            // Each queue raises its own Reset event; the success map is left untouched.
            _divesInDownloadDiagQueue.Clear();
            _divesInDownloadQueue.Clear();
        }

        public void AddToSuccess(string id, string startTime)
        {
            // Dictionary.Add throws if the id is already recorded.
            _successfullyDownloaded.Add(id, startTime);
        }

        public bool IsInSuccess(string startTime)
        {
            // Matches on the start time value, not the id, with a linear scan of the entries.
            return _successfullyDownloaded.ContainsValue(startTime);
        }

        public void RemoveFromSuccess(IEnumerable<string> ids)
        {
            // A null list is ignored, and ids that are not present are skipped without error.
            if (ids == null) return;
            foreach (var diveId in ids)
            {
                _successfullyDownloaded.Remove(diveId);
            }
        }
    }
}
