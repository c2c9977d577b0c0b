// Stand-in for MVVM Light's GalaSoft.MvvmLight.Messaging (Messenger, IMessenger, PropertyChangedMessage):
// only the members DorreVia calls, written from its callers. Recipients are held strongly until they unregister.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Messaging
{
    public interface IMessenger
    {
        void Register<TMessage>(object recipient, Action<TMessage> action, bool keepTargetAlive = false);
        void Register<TMessage>(object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action);
        void Register<TMessage>(object recipient, object token, Action<TMessage> action);
        void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action);
        void Send<TMessage>(TMessage message);
        void Send<TMessage>(TMessage message, object token);
        void Unregister(object recipient);
        void Unregister<TMessage>(object recipient);
        void Unregister<TMessage>(object recipient, object token);
        void Unregister<TMessage>(object recipient, Action<TMessage> action);
    }

    public class Messenger : IMessenger
    {
        private class Subscription
        {
            public object Recipient, Token;
            public Type MessageType;
            public bool ReceiveDerived;
            public Delegate Action;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public static IMessenger Default { get; } = new Messenger();

        // keepTargetAlive: recipients are held strongly here anyway
        public void Register<TMessage>(object recipient, Action<TMessage> action, bool keepTargetAlive = false) => Register(recipient, null, false, action);

        public void Register<TMessage>(object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action) =>
            Register(recipient, null, receiveDerivedMessagesToo, action);

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action) => Register(recipient, token, false, action);

        public void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action)
        {
            lock (_subscriptions)
                _subscriptions.Add(new Subscription
                {
                    Recipient = recipient, Token = token, MessageType = typeof(TMessage),
                    ReceiveDerived = receiveDerivedMessagesToo, Action = action
                });
        }

        public void Send<TMessage>(TMessage message) => Send(message, null);

        /// <summary>Delivers to recipients registered for this message type (or a base, if they asked) under the same token.</summary>
        public void Send<TMessage>(TMessage message, object token)
        {
            Subscription[] targets;
            lock (_subscriptions)
                targets = _subscriptions.Where(s => Equals(s.Token, token)
                    && (s.MessageType == typeof(TMessage) || s.ReceiveDerived && s.MessageType.IsAssignableFrom(typeof(TMessage)))).ToArray();
            foreach (var s in targets)
            {
                bool stillRegistered;
                lock (_subscriptions)
                    stillRegistered = _subscriptions.Contains(s);
                if (stillRegistered)
                    ((Action<TMessage>)s.Action)(message);
            }
        }

        public void Unregister(object recipient) => Remove(s => s.Recipient == recipient);

        public void Unregister<TMessage>(object recipient) => Remove(s => s.Recipient == recipient && s.MessageType == typeof(TMessage));

        public void Unregister<TMessage>(object recipient, object token) =>
            Remove(s => s.Recipient == recipient && s.MessageType == typeof(TMessage) && Equals(s.Token, token));

        public void Unregister<TMessage>(object recipient, Action<TMessage> action) =>
            Remove(s => s.Recipient == recipient && s.MessageType == typeof(TMessage) && Equals(s.Action, action));

        private void Remove(Predicate<Subscription> match)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(match);
        }
    }

    public class PropertyChangedMessage<T>
    {
        public PropertyChangedMessage(object sender, T oldValue, T newValue, string propertyName)
        {
            Sender = sender;
            OldValue = oldValue;
            NewValue = newValue;
            PropertyName = propertyName;
        }

        public object Sender { get; }
        public T OldValue { get; }
        public T NewValue { get; }
        public string PropertyName { get; }
    }
}
