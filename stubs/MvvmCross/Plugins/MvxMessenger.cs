// Stand-in for MvvmCross's Messenger plug-in: typed publish/subscribe with weak or strong subscriptions held by tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public enum MvxReference
    {
        Weak,
        Strong
    }

    public abstract partial class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; private set; }
    }

    /// <summary>Holds a weak subscription's handler alive; disposing it unsubscribes.</summary>
    public sealed partial class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _dispose;

        internal MvxSubscriptionToken(Action dispose, object handler)
        {
            _dispose = dispose;
            Handler = handler;
        }

        internal object Handler { get; private set; }

        public void Dispose() => _dispose();
    }

    public partial interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>
    /// Subscriptions by message type (a subscriber to a base type gets derived messages too). A weak subscription
    /// holds its handler weakly and its token strongly, so it lives while the token is kept. Subscribe delivers
    /// synchronously on the publishing thread; SubscribeOnMainThread on the UI thread.
    /// </summary>
    public partial class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            public Type MessageType;
            public Delegate Strong;
            public WeakReference<Delegate> Weak;
            public bool OnMainThread;

            public Delegate Handler => Strong ?? (Weak.TryGetTarget(out var handler) ? handler : null);
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// The tag argument is ignored here, in Subscribe and SubscribeOnMainThread alike, and is
        /// never stored. In MvvmCross the hub records each subscription's tag, so tagged
        /// subscriptions can be counted and queried by tag.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(typeof(TMessage), deliveryAction, reference, false);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(typeof(TMessage), deliveryAction, reference, true);

        private MvxSubscriptionToken Add(Type messageType, Delegate handler, MvxReference reference, bool onMainThread)
        {
            var subscription = new Subscription { MessageType = messageType, OnMainThread = onMainThread };
            if (reference == MvxReference.Strong) subscription.Strong = handler;
            else subscription.Weak = new WeakReference<Delegate>(handler);
            lock (_subscriptions) _subscriptions.Add(subscription);
            return new MvxSubscriptionToken(() => { lock (_subscriptions) _subscriptions.Remove(subscription); }, handler);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage => mvxSubscriptionId?.Dispose();

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage => Live(typeof(TMessage)).Count > 0;

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            foreach (var (subscription, handler) in Live(message.GetType()))
            {
                if (subscription.OnMainThread) MvxMainThreadAsyncDispatcher.Run(() => Invoke(handler, message));
                else Invoke(handler, message);
            }
        }

        private static void Invoke(Delegate handler, object message)
        {
            try { handler.DynamicInvoke(message); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>The subscriptions for the type whose handler is alive (dead weak ones are dropped).</summary>
        private List<(Subscription, Delegate)> Live(Type messageType)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Handler == null);
                return _subscriptions.Where(s => s.MessageType.IsAssignableFrom(messageType)).Select(s => (s, s.Handler)).ToList();
            }
        }
    }
}
