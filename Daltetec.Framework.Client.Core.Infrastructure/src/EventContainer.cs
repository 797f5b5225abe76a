/*
 * An event that can be handed from one view model to another: whoever holds the container raises
 * it, and the handlers subscribed to Raised receive it.
 */
using System;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class EventContainer<TEventArgs> where TEventArgs : EventArgs
    {
        public event EventHandler<TEventArgs> Raised;

        public void Raise(TEventArgs eventArgs)
        {
            Raised.SafeInvoke(this, eventArgs);
        }

        /// <summary>
        /// Löst das Ereignis ohne Daten aus (EventArgs.Empty, wo TEventArgs EventArgs ist).
        /// </summary>
        public void Raise()
        {
            Raise(EventArgs.Empty as TEventArgs);
        }
    }
}
