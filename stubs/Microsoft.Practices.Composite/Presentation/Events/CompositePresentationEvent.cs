// Stand-in for Prism 2: Microsoft.Practices.Composite.Presentation.Events.CompositePresentationEvent<T>, an
// event aggregated in the container: Publish calls the subscribers synchronously on the publishing thread; a
// subscriber is held weakly unless keepSubscriberReferenceAlive is true.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Composite.Events;

namespace Microsoft.Practices.Composite.Presentation.Events
{
    public class CompositePresentationEvent<TPayload>
    {
        private readonly List<Subscription> _Subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, false);
        }

        /// <summary>
        /// There are no overloads taking a ThreadOption or a filter predicate, as Prism 2 has. Each
        /// subscription here receives every payload published after it.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var subscription = new Subscription(action, keepSubscriberReferenceAlive);
            lock (_Subscriptions)
            {
                _Subscriptions.Add(subscription);
            }

            return subscription.Token;
        }

        public void Publish(TPayload payload)
        {
            List<Action<TPayload>> actions = new List<Action<TPayload>>();
            lock (_Subscriptions)
            {
                foreach (Subscription subscription in _Subscriptions.ToList())
                {
                    Action<TPayload> action = subscription.GetAction();
                    if (action == null)
                    {
                        _Subscriptions.Remove(subscription);
                    }
                    else
                    {
                        actions.Add(action);
                    }
                }
            }

            foreach (Action<TPayload> action in actions)
            {
                action(payload);
            }
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_Subscriptions)
            {
                _Subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_Subscriptions)
            {
                Subscription subscription = _Subscriptions.FirstOrDefault(s => s.Matches(subscriber));
                if (subscription != null)
                {
                    _Subscriptions.Remove(subscription);
                }
            }
        }

        public bool Contains(SubscriptionToken token)
        {
            lock (_Subscriptions)
            {
                return _Subscriptions.Any(s => s.Token.Equals(token));
            }
        }

        private class Subscription
        {
            private readonly Action<TPayload> _StrongAction;
            private readonly WeakReference _Target;
            private readonly System.Reflection.MethodInfo _Method;

            public Subscription(Action<TPayload> action, bool keepAlive)
            {
                Token = new SubscriptionToken();
                _Method = action.Method;
                if (keepAlive || action.Target == null)
                {
                    _StrongAction = action;
                }
                else
                {
                    _Target = new WeakReference(action.Target);
                }
            }

            public SubscriptionToken Token { get; private set; }

            public Action<TPayload> GetAction()
            {
                if (_StrongAction != null)
                {
                    return _StrongAction;
                }

                object target = _Target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, _Method);
            }

            public bool Matches(Action<TPayload> subscriber)
            {
                Action<TPayload> action = GetAction();
                return action != null && action.Method == subscriber.Method && Equals(action.Target, subscriber.Target);
            }
        }
    }
}
