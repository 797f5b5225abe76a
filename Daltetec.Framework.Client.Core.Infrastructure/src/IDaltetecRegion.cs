/*
 * Extends the composite region contract with change notification, view activation events, show and
 * hide events, and a registry of views by key. Each action has a pair of events, one with changing
 * event arguments and one with changed event arguments. Views are registered under a four-part
 * tuple key, and GetView and GetViewKey look up in either direction.
 */
using Microsoft.Practices.Composite.Regions;
using System;
using System.ComponentModel;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IDaltetecRegion : IRegion, INotifyPropertyChanged
    {
        /// <summary>
        /// The new modifier hides any same-named members from IRegion, so a call through an
        /// IDaltetecRegion reference binds to these declarations.
        /// </summary>
        new event EventHandler<ViewsCollectionChangingEventArgs> Adding;

        new event EventHandler<ViewsCollectionChangedEventArgs> Added;

        new event EventHandler<ViewsCollectionChangingEventArgs> Removing;

        new event EventHandler<ViewsCollectionChangedEventArgs> Removed;

        new bool IsAttached { get; }

        new event EventHandler RegionDetached;

        new void Detach();

        new event EventHandler RegionAttached;

        new void Attach();

        event EventHandler<ViewsCollectionChangingEventArgs> Activating;
        event EventHandler<ViewsCollectionChangedEventArgs> Activated;

        event EventHandler<ViewsCollectionChangingEventArgs> Deactivating;
        event EventHandler<ViewsCollectionChangedEventArgs> Deactivated;

        event EventHandler<ViewsCollectionChangingEventArgs> Showing;
        event EventHandler<ViewsCollectionChangedEventArgs> Shown;

        event EventHandler<ViewsCollectionChangingEventArgs> Hiding;
        event EventHandler<ViewsCollectionChangedEventArgs> Hidden;

        ViewDisplayState GetDisplayState(object view);

        void Hide(object view);
        void Show(object view);
		/// <summary>
		/// Tuple compares its components structurally, so a newly built key with equal parts finds
		/// the registered view.
		/// </summary>
		IView GetView(Tuple<string, string, Guid, bool> viewKey);
		Tuple<string, string, Guid, bool> GetViewKey(IView view);
		void Register(IView view, Tuple<string, string, Guid, bool> viewKey);
		void UnRegister(IView view);
    }
}
