// Stand-in for the EventAggregator.Core publish/subscribe library, which no package source here serves.
// EventBus.Default.GetEvent<T>() gives one shared event object per event type; an event type derives
// from PubSubEvent<TPayload>, whose subscribers are called with each published payload.
using System;
using System.Collections.Generic;

namespace EventAggregator.Core
{
    public class EventBus
    {
        public static EventBus Default { get; } = new EventBus();

        private readonly Dictionary<Type, object> events = new Dictionary<Type, object>();

        /// <summary>The one event object of type T, made on first use.</summary>
        public T GetEvent<T>() where T : class, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(T), out object ev))
                    events[typeof(T)] = ev = new T();
                return (T)ev;
            }
        }
    }

    public class PubSubEvent<TPayload>
    {
        private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (subscribers) subscribers.Add(action);
        }

        public void Unsubscribe(Action<TPayload> action)
        {
            lock (subscribers) subscribers.Remove(action);
        }

        /// <summary>Calls each subscriber, in the order subscribed; a subscriber may unsubscribe meanwhile.</summary>
        public void Publish(TPayload payload)
        {
            Action<TPayload>[] current;
            lock (subscribers) current = subscribers.ToArray();
            foreach (var action in current) action(payload);
        }
    }
}
