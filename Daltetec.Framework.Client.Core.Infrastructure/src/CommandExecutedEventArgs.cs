/*
 * Reports that a command of an executable item has run.
 */
using System;
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(ICommand command, object parameter)
        {
            Command = command;
            Parameter = parameter;
        }

        public ICommand Command { get; private set; }

        public object Parameter { get; private set; }
    }
}
