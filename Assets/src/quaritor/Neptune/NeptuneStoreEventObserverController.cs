/*
 * Keeps two sets of callbacks for pipeline events: ones filtered by subject type and executed
 * behaviour type, and ones that receive every event. Listeners are registered through the
 * AddOnEventListener overloads. Invoke<T> then hands an event first to every unfiltered listener,
 * and after that to the listeners registered for T whose behaviour type equals the event's
 * ExecutedBehaviour.
 */
using System;
using System.Collections.Generic;
#nullable enable

namespace quaritor.Neptune
{
    
    public class NeptuneStoreEventObserverController
    {
        /// <summary>
        /// Keyed by the subject type argument; each list holds that type's observers in
        /// registration order.
        /// </summary>
        private readonly Dictionary<Type, List<EventObserver>> _eventObservers = new Dictionary<Type, List<EventObserver>>();
        private readonly List<EventObserver> _allEventObservers = new List<EventObserver>();

        /// <summary>
        /// A null behaviourExecution matches only events whose ExecutedBehaviour is also null,
        /// because Invoke compares with != and does not treat null as a wildcard.
        /// </summary>
        public void AddOnEventListener<TSubject>(Type? behaviourExecution, Action<NeptunePipelineEvent> onEvent)
        {
            if (!_eventObservers.ContainsKey(typeof(TSubject)))
            {
                _eventObservers[typeof(TSubject)] = new List<EventObserver>();
            }
            _eventObservers[typeof(TSubject)].Add(new EventObserver()
            {
                TypeSubject = typeof(TSubject),
                TypeBehaviourExecutor = behaviourExecution,
                OnEvent = onEvent
            });
        }
        
        public void AddOnEventListener(Action<NeptunePipelineEvent> onEvent)
        {
            _allEventObservers.Add(new EventObserver()
            {
                OnEvent = onEvent
            });
        }

        /// <summary>
        /// Unfiltered listeners run first, even when nothing is registered for T. A listener that
        /// throws stops the ones after it, and the exception reaches the caller.
        /// </summary>
        public void Invoke<T>(NeptunePipelineEvent npe)
        {
            _allEventObservers.ForEach(x => x.OnEvent(npe));
            if (!_eventObservers.ContainsKey(typeof(T)))
            {
                return;
            }
            foreach(var eventObserver in _eventObservers[typeof(T)])
            {
                // Type reference comparison: a listener registered with typeof(IBehaviourGet) is
                // skipped for an event created through Create<IBehaviourCommit>.
                if (eventObserver.TypeBehaviourExecutor != npe.ExecutedBehaviour)
                {
                    continue;
                }
                eventObserver.OnEvent(npe);
            }
        }

        /// <summary>
        /// One registration; Invoke selects observers by the dictionary key, not by TypeSubject.
        /// </summary>
        private class EventObserver
        {
            public Type? TypeSubject { get; set; }
            public Type? TypeBehaviourExecutor { get; set; }
            public Action<NeptunePipelineEvent> OnEvent { get; set; }

            public EventObserver Create<TSubject>(Type? executionType, Action<NeptunePipelineEvent> onEvent)
            {
                return new EventObserver()
                {
                    TypeSubject = typeof(TSubject),
                    TypeBehaviourExecutor = executionType,
                    OnEvent = onEvent
                };
            }
        }
    }
}
