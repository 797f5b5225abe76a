/*
 * List contract with collection and property change notifications plus batch operations. AddRange
 * and RemoveRange accept any non-generic IEnumerable. SuspendNotifications returns an IDisposable
 * meant to be disposed to end the suspension, for example in a using block. SetDispatcher and
 * IsMarshallingEnabled relate notifications to a WPF Dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IBulkCollection : INotifyCollectionChanged, INotifyPropertyChanged, IList
    {
        void SetDispatcher(Dispatcher dispatcher);

        bool IsMarshallingEnabled { get; set; }

        bool SupportsRangeNotification { get; set; }
        
        void AddRange(IEnumerable collection);
        
        void RemoveRange(IEnumerable collection);

        bool IsNotificationsSuspended { get; }

        IDisposable SuspendNotifications();
    }
}
