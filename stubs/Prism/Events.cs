// Stand-in for Prism 4's event aggregation (Microsoft.Practices.Prism.Events, not served here):
// one event object per event type, whose Publish calls every live subscriber on the publishing
// thread. As in Prism, Subscribe(Action<T>) holds the subscriber's target weakly, so a view or
// view-model that is dropped stops receiving once it is collected.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : class, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, object> _Events = new Dictionary<Type, object>();

        public TEventType GetEvent<TEventType>() where TEventType : class, new()
        {
            lock (_Events)
            {
                object existing;
                if (!_Events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    _Events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Subscription> _Subscriptions = new List<Subscription>();

        /// <summary>
        /// Returns no SubscriptionToken, unlike Prism, so a subscriber here can't be unsubscribed
        /// and leaves only once its target is collected.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            lock (_Subscriptions)
            {
                _Subscriptions.Add(new Subscription(action));
            }
        }

        public void Publish(TPayload payload)
        {
            var live = new List<Action<TPayload>>();
            lock (_Subscriptions)
            {
                // Subscribers collected since the last publish are dropped here.
                _Subscriptions.RemoveAll(s => !s.TryGetAction(live));
            }
            foreach (var action in live)
            {
                action(payload);
            }
        }

        private sealed class Subscription
        {
            private readonly Action<TPayload> _Static;
            private readonly WeakReference _Target;
            private readonly MethodInfo _Method;

            public Subscription(Action<TPayload> action)
            {
                if (action.Target == null)
                {
                    _Static = action;
                }
                else
                {
                    _Target = new WeakReference(action.Target);
                    _Method = action.Method;
                }
            }

            public bool TryGetAction(List<Action<TPayload>> live)
            {
                if (_Static != null)
                {
                    live.Add(_Static);
                    return true;
                }
                object target = _Target.Target;
                if (target == null)
                {
                    return false;
                }
                live.Add((Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _Method));
                return true;
            }
        }
    }
}
