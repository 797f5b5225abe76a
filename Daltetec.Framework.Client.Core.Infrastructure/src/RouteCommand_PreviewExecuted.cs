/*
 * Serializable handler for command-executed events taking a sender and CommandExecutedEventArgs.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    [Serializable]
    public delegate void CommandExecutedEventHandler(Object sender, CommandExecutedEventArgs e);
}
