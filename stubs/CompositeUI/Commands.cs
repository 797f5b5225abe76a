// Stand-in for CAB's commands (Microsoft.Practices.CompositeUI.Commands): named commands with a
// status, invokers that execute them, and the [CommandHandler] attribute with its binding.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Practices.CompositeUI.Commands
{
    public enum CommandStatus
    {
        Enabled,
        Disabled,
        Unavailable
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandHandlerAttribute : Attribute
    {
        public CommandHandlerAttribute(string commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; private set; }
    }

    public class Command
    {
        private CommandStatus _Status = CommandStatus.Enabled;

        public Command(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public CommandStatus Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Status = value;
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>The handlers that run when the command executes.</summary>
        public event EventHandler ExecuteAction;

        /// <summary>Raised when the status changes, so that invokers can follow it.</summary>
        public event EventHandler Changed;

        public void Execute()
        {
            if (_Status == CommandStatus.Enabled)
            {
                ExecuteAction?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Executes the command whenever the invoker raises the named event (an EventHandler event).</summary>
        public void AddInvoker(object invoker, string eventName)
        {
            // This stub hooks the named event straight to Execute by reflection, and the
            // ArgumentException for a missing event is its own. CAB instead goes through command
            // adapters from its adapter map service. As a result, an invoker's enabled state does
            // not follow Status here, as CAB's tool-strip adapters make it do.
            EventInfo info = invoker.GetType().GetEvent(eventName);
            if (info == null)
            {
                throw new ArgumentException("The invoker has no event " + eventName + ".", nameof(eventName));
            }
            info.AddEventHandler(invoker, Delegate.CreateDelegate(info.EventHandlerType, this, nameof(OnInvoked)));
        }

        private void OnInvoked(object sender, EventArgs e)
        {
            Execute();
        }
    }

    public class CommandCollection : IEnumerable<Command>
    {
        private readonly Dictionary<string, Command> _Commands = new Dictionary<string, Command>();

        /// <summary>Returns the command of that name, creating it on first use.</summary>
        public Command this[string name]
        {
            get
            {
                Command command;
                if (!_Commands.TryGetValue(name, out command))
                {
                    command = new Command(name);
                    _Commands.Add(name, command);
                }
                return command;
            }
        }

        public IEnumerator<Command> GetEnumerator()
        {
            return _Commands.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal static class CommandHandlerBinder
    {
        /// <summary>Hooks every [CommandHandler] method of the target to the command of that name.</summary>
        internal static void Bind(object target, CommandCollection commands)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    foreach (CommandHandlerAttribute attribute in method.GetCustomAttributes(typeof(CommandHandlerAttribute), false))
                    {
                        EventHandler handler = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), target, method);
                        commands[attribute.CommandName].ExecuteAction += handler;
                    }
                }
            }
        }
    }
}
