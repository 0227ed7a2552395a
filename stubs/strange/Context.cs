// Stand-in for StrangeIoC's context and views (strange.extensions.context.impl, strange.extensions.mediation.impl).
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;

namespace strange.extensions.context.impl
{
    public class MVCSContext
    {
        public static MVCSContext firstContext;
        // Views that woke before a context started; registered by the first context's Start.
        internal static readonly List<View> pendingViews = new List<View>();

        public InjectionBinder injectionBinder { get; private set; }
        public CommandBinder commandBinder { get; private set; }
        public MonoBehaviour contextView { get; private set; }
        public bool started { get; private set; }

        static MVCSContext()
        {
            EngineLoop.Resetting += () => { firstContext = null; pendingViews.Clear(); };
        }

        public MVCSContext(MonoBehaviour view)
        {
            contextView = view;
            injectionBinder = new InjectionBinder();
            commandBinder = new CommandBinder(injectionBinder);
            if (firstContext == null) firstContext = this;
        }

        protected virtual void mapBindings() { }

        public MVCSContext Start()
        {
            if (started) return this;
            mapBindings();
            started = true;
            if (firstContext == this)
            {
                var views = pendingViews.ToArray();
                pendingViews.Clear();
                foreach (var v in views)
                    if (v != null) v.RegisterWithContext();
            }
            return this;
        }

        internal void Register(View view)
        {
            injectionBinder.injector.Inject(view);
            view.OnRegistered();
        }
    }

    public class ContextView : MonoBehaviour
    {
        public MVCSContext context { get; set; }

        protected virtual void OnDestroy()
        {
            if (context != null && MVCSContext.firstContext == context) MVCSContext.firstContext = null;
        }
    }
}

namespace strange.extensions.mediation.impl
{
    using strange.extensions.context.impl;

    public class View : MonoBehaviour
    {
        public bool registeredWithContext { get; private set; }

        protected virtual void Awake() { RegisterWithContext(); }

        protected virtual void Start() { RegisterWithContext(); }

        protected virtual void OnDestroy()
        {
            MVCSContext.pendingViews.Remove(this);
            if (!registeredWithContext) return;
            registeredWithContext = false;
            OnUnregistered();
        }

        // Injects this view and runs its registration, or waits until the first context starts.
        internal void RegisterWithContext()
        {
            if (registeredWithContext) return;
            // Always the first context; StrangeIoC's views walk up their transform parents to the
            // nearest ContextView and fall back to the first context only when none is found.
            var ctx = MVCSContext.firstContext;
            if (ctx == null || !ctx.started)
            {
                if (!MVCSContext.pendingViews.Contains(this)) MVCSContext.pendingViews.Add(this);
                return;
            }
            MVCSContext.pendingViews.Remove(this);
            registeredWithContext = true;
            ctx.Register(this);
        }

        internal virtual void OnRegistered() { }
        internal virtual void OnUnregistered() { }
    }
}
