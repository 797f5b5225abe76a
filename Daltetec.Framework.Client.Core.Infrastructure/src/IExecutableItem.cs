/*
 * Item bound to an ICommand and its parameter. The Executed event uses the serializable
 * CommandExecutedEventHandler.
 */
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IExecutableItem
    {
        ICommand Command { get; set; }

        object CommandParameter { get; set; }

        event CommandExecutedEventHandler Executed;
    }
}
