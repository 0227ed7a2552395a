// Stand-in for StrangeIoC's commands (strange.extensions.command.impl): Command and a signal-to-command binder.
using System;
using System.Collections.Generic;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.impl
{
    public class Command
    {
        internal CommandBinder binder;
        public bool retain { get; private set; }

        /// <summary>
        /// Does nothing when not overridden; StrangeIoC's base Execute throws a CommandException
        /// asking for an override.
        /// </summary>
        public virtual void Execute() { }

        public virtual void Retain() { retain = true; }

        public virtual void Release()
        {
            retain = false;
            if (binder != null) binder.retained.Remove(this);
        }
    }

    public class CommandBinding
    {
        readonly CommandBinder binder;
        readonly BaseSignal signal;

        internal CommandBinding(CommandBinder binder, BaseSignal signal) { this.binder = binder; this.signal = signal; }

        public CommandBinding To<TCommand>() where TCommand : Command, new()
        {
            signal.rawListeners.Add(args => binder.Run(typeof(TCommand), signal.types, args));
            return this;
        }
    }

    public class CommandBinder
    {
        readonly InjectionBinder injectionBinder;
        // Retained commands stay referenced here until they call Release().
        internal readonly HashSet<Command> retained = new HashSet<Command>();

        public CommandBinder(InjectionBinder injectionBinder) { this.injectionBinder = injectionBinder; }

        // The signal is the injection binder's singleton of TSignal (bound here if it is not yet).
        public CommandBinding Bind<TSignal>() where TSignal : BaseSignal
        {
            if (!injectionBinder.IsBound(typeof(TSignal))) injectionBinder.Bind<TSignal>().ToSingleton();
            return new CommandBinding(this, injectionBinder.GetInstance<TSignal>());
        }

        internal void Run(Type commandType, Type[] argTypes, object[] args)
        {
            var cmd = (Command)Activator.CreateInstance(commandType);
            cmd.binder = this;
            injectionBinder.injector.Inject(cmd, argTypes, args);
            retained.Add(cmd);
            try { cmd.Execute(); }
            finally { if (!cmd.retain) retained.Remove(cmd); }
        }
    }
}
