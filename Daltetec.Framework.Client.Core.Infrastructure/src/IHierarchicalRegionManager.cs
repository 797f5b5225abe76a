/*
 * A Prism region manager arranged in a tree. Each one has a scope name, a parent, its own
 * IServiceLocator, and two region counts. Events for adding and removing regions use
 * RegionsCollectionChangedEventArgs, and Close shuts the manager down.
 */
using System;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IHierarchicalRegionManager : IRegionManager
    {
        string ScopeName { get; }

        IHierarchicalRegionManager Parent { get; }

        IServiceLocator ServiceLocator { get; }

        int OwnRegionsCount { get; }

        int AllRegionsCount { get; }

        event EventHandler<RegionsCollectionChangedEventArgs> Removing;
        event EventHandler<RegionsCollectionChangedEventArgs> Removed;

        event EventHandler<RegionsCollectionChangedEventArgs> Adding;
        event EventHandler<RegionsCollectionChangedEventArgs> Added;

        void Close();
    }
}
