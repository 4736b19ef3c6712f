/*
 * Provides an in-process publish/subscribe channel whose handlers run on a WPF Dispatcher.
 * PresenterEventsBase lazily creates one PubSubEvent<T> per name, and every event shares its
 * dispatcher. PubSubEvent<T> holds Action<T> and Func<T, Task> subscribers. On publish it queues
 * one dispatcher call per subscriber instead of invoking them inline.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.Events
{

    internal class PresenterEventsBase
    {

        private readonly Dispatcher _dispatcher;
        private readonly Dictionary<string, object> _pubSubs;

        public PresenterEventsBase(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            _pubSubs = new Dictionary<string, object>();
        }

        /// <summary>
        /// Repeated calls with the same name return the same instance. If a name was first created
        /// with a different T, the as-cast yields null rather than throwing.
        /// </summary>
        protected PubSubEvent<T> GetPubSub<T>(string name)
        {
            if (!_pubSubs.ContainsKey(name))
                _pubSubs.Add(name, new PubSubEvent<T>(_dispatcher));

            return _pubSubs[name] as PubSubEvent<T>;
        }

    }

    internal class PubSubEvent<T>
    {

        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Delegates compare equal by target and method, so subscribing the same handler twice
        /// keeps only one entry.
        /// </summary>
        private readonly HashSet<Delegate> _subscribers;

        public PubSubEvent(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            _subscribers = new HashSet<Delegate>();
        }

        /// <summary>
        /// This returns before any handler runs. Each handler is queued at Normal priority and runs
        /// later on the dispatcher's thread, so a handler that subscribes or unsubscribes cannot
        /// change the set during this loop.
        /// </summary>
        public void PublishAsync(T args = default)
        {
            foreach (var subscriber in _subscribers)
            {
                switch (subscriber)
                {
                    case Action<T> sync:
                        _dispatcher.InvokeAsync(() => sync(args), DispatcherPriority.Normal);
                        break;

                    case Func<T, Task> async:
                        _dispatcher.InvokeAsync(() => async(args), DispatcherPriority.Normal);
                        break;

                    default:
                        throw new Exception($"Unexpected delegate type {subscriber.GetType().FullName}");
                }
            }
        }

        public void Subscribe(Action<T> callback)
        {
            _subscribers.Add(callback);
        }

        public void Subscribe(Func<T, Task> callback)
        {
            _subscribers.Add(callback);
        }

        public void Unsubscribe(Action<T> callback)
        {
            _subscribers.Remove(callback);
        }

        public void Unsubscribe(Func<T, Task> callback)
        {
            _subscribers.Remove(callback);
        }

    }
}
