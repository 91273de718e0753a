/*
 * Lets code run a callback whenever chosen properties of an INotifyPropertyChanged object change.
 * Callbacks live in a static map from publisher to property name to list, guarded by one lock, and
 * each publisher gets a single PropertyChanged handler that reads that map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolmeRel.Inputs
{
    internal static class ReactiveExtensions
    {
        private static readonly Dictionary<INotifyPropertyChanged, SubscriptionSet> Subscriptions = new();

        private static readonly object SyncLock = new();

        /// <summary>
        /// Runs the callback once right away, outside the lock, then on each later change of any
        /// named property; naming a property twice registers the callback twice.
        /// </summary>
        public static void WhenChanged(this INotifyPropertyChanged publisher, Action callback, params string[] propertyNames)
        {
            bool isNew = false;

            lock (SyncLock)
            {
                if (!Subscriptions.ContainsKey(publisher))
                {
                    Subscriptions[publisher] = new SubscriptionSet();
                    isNew = true;
                }

                foreach (string property in propertyNames)
                {
                    if (!Subscriptions[publisher].ContainsKey(property))
                    {
                        Subscriptions[publisher][property] = new CallbackList();
                    }

                    Subscriptions[publisher][property].Add(callback);
                }
            }

            callback();

            // Only the first subscription for a publisher attaches the handler; later ones just
            // add to the map it reads.
            if (!isNew)
            {
                return;
            }

            publisher.PropertyChanged += (s, e) =>
            {
                Action[] callbacks = null;

                // The lookup and a copy of the list are taken under the lock; the callbacks run
                // after the lock is released, so a callback may subscribe again.
                lock (SyncLock)
                {
                    // Changes to properties nobody subscribed to are ignored.
                    if (!Subscriptions[publisher].ContainsKey(e.PropertyName))
                    {
                        return;
                    }

                    callbacks = Subscriptions[publisher][e.PropertyName].ToArray();
                }

                foreach (Action action in callbacks)
                {
                    action();
                }
            };
        }

        internal sealed class SubscriptionSet : Dictionary<string, CallbackList>
        {
        }

        internal sealed class CallbackList : List<Action>
        {
            /// <summary>
            /// Starts with room for 32 callbacks.
            /// </summary>
            public CallbackList()
                : base(32)
            {
            }
        }
    }
}
