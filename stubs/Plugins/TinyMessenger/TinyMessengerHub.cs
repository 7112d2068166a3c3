// Stand-in for the TinyMessenger pub/sub hub: subscribers of a message type receive each message published with it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TinyMessenger
{
    public interface ITinyMessage
    {
        object Sender { get; }
    }

    public sealed class TinyMessageSubscriptionToken
    {
        internal Type MessageType;
        internal Delegate Deliver;
    }

    public class TinyMessengerHub
    {
        private readonly List<TinyMessageSubscriptionToken> _subscriptions = new List<TinyMessageSubscriptionToken>();

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, ITinyMessage
        {
            var token = new TinyMessageSubscriptionToken { MessageType = typeof(TMessage), Deliver = deliveryAction };
            lock (_subscriptions) _subscriptions.Add(token);
            return token;
        }

        public void Unsubscribe(TinyMessageSubscriptionToken token)
        {
            lock (_subscriptions) _subscriptions.Remove(token);
        }

        /// <summary>Delivers the message to every subscriber of its type (or a base type of it), in subscription order.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            List<TinyMessageSubscriptionToken> targets;
            lock (_subscriptions)
                targets = _subscriptions.Where(s => s.MessageType.IsInstanceOfType(message)).ToList();
            foreach (var target in targets)
                target.Deliver.DynamicInvoke(message);
        }
    }
}
