/*
 * Provides two shared pieces. One is a MonoBehaviour base whose OnStartAndEnable hook runs after
 * the first Start and on each later re-enable. The other is a publish/subscribe bus keyed by
 * message type, which calls each handler directly in subscription order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiteTix
{
    /// <summary>
    /// Implementacja BASE ubeh-skryptu z możliwooscią wykonania loka po Start().
    /// </summary>
    public abstract class ExtendedMonoBehaviour : MonoBehaviour
    {
        #region Private variables declarations

        private bool m_hasStarted = false;

        #endregion

        #region Methods

        protected virtual void Start()
        {
            m_hasStarted = true;
            OnStartAndEnable();
        }

        /// <summary>
        /// Unity calls OnEnable before Start on first activation, so the flag keeps the hook from
        /// running early; subclasses that override Start or OnEnable must call the base to keep
        /// this behaviour.
        /// </summary>
        protected virtual void OnEnable()
        {
            // Only call OnStartAndEnable if Start has already been called
            if (m_hasStarted)
            {
                OnStartAndEnable();
            }
        }

        protected virtual void OnStartAndEnable() { }

        #endregion
    }

    public class MessageBus
    {
        #region Key
        /// <summary>
        /// Maps the exact message type to its subscribers, kept in the order they subscribed.
        /// </summary>
        private IDictionary<System.Type, IList<object>> m_subscriptions;
        #endregion

        #region Service construction and initialization prototype

        public MessageBus()
        {
            m_subscriptions = new Dictionary<System.Type, IList<object>>();
        }

        #endregion

        #region Methods
        public void Subscribe<T>(IHandleMessage<T> subscriber)
        {
            IList<object> perTypeSubscriptions;
            if (!m_subscriptions.TryGetValue(typeof(T), out perTypeSubscriptions))
            {
                perTypeSubscriptions = new List<object>();
                m_subscriptions.Add(typeof(T), perTypeSubscriptions);
            }

            // Duplicates are not checked, so a handler that subscribes twice receives each message
            // twice.
            perTypeSubscriptions.Add(subscriber);
        }

        public void Unsubscribe<T>(IHandleMessage<T> subscriber)
        {
            IList<object> perTypeSubscriptions;
            if (!m_subscriptions.TryGetValue(typeof(T), out perTypeSubscriptions))
            {
                return;
            }

            // Removes one occurrence, and drops the list once it is empty so that Post returns
            // early.
            perTypeSubscriptions.Remove(subscriber);
            if (perTypeSubscriptions.Count == 0)
            {
                m_subscriptions.Remove(typeof(T));
            }
        }

        /// <summary>
        /// The key is the compile-time T, so a message posted through a base-typed variable reaches
        /// only base-type subscribers; each handler runs before Post returns.
        /// </summary>
        public void Post<T>(T message)
        {
            IList<object> perTypeSubscriptions;
            if (!m_subscriptions.TryGetValue(typeof(T), out perTypeSubscriptions))
            {
                return;
            }

            foreach (IHandleMessage<T> handler in perTypeSubscriptions)
            {
                handler.OnMessage(message);
            }
        }

        /// <summary>
        /// Delivers to the target only if it is subscribed for T, found by IndexOf; no other
        /// subscriber receives the message.
        /// </summary>
        public void PostDirect<T>(object target, T message)
        {
            IList<object> perTypeSubscriptions;
            if (!m_subscriptions.TryGetValue(typeof(T), out perTypeSubscriptions))
            {
                return;
            }

            int index = perTypeSubscriptions.IndexOf(target);
            if (index >= 0)
            {
                (perTypeSubscriptions[index] as IHandleMessage<T>).OnMessage(message);
            }
        }

        #endregion
    }
}
