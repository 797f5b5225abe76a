// Stand-in for CAB's WorkItem (Microsoft.Practices.CompositeUI): a container of items, smart parts,
// services, workspaces, commands and child work items; building an object up binds its
// [CommandHandler] methods and, for a work item, calls OnBuiltUp.
using System;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Microsoft.Practices.CompositeUI
{
    public enum WorkItemStatus
    {
        Inactive,
        Active,
        Terminated
    }

    public class WorkItem : IDisposable
    {
        private WorkItemStatus _Status = WorkItemStatus.Inactive;

        public WorkItem()
        {
            Items = new ManagedObjectCollection<object>(this, false);
            SmartParts = new ManagedObjectCollection<object>(this, false);
            WorkItems = new ManagedObjectCollection<WorkItem>(this, false);
            Workspaces = new ManagedObjectCollection<IWorkspace>(this, true);
            Services = new ServiceCollection(this);
            Commands = new CommandCollection();
        }

        public string ID { get; private set; }

        public WorkItem Parent { get; private set; }

        public ManagedObjectCollection<object> Items { get; private set; }

        public ManagedObjectCollection<object> SmartParts { get; private set; }

        public ManagedObjectCollection<WorkItem> WorkItems { get; private set; }

        public ManagedObjectCollection<IWorkspace> Workspaces { get; private set; }

        public ServiceCollection Services { get; private set; }

        public CommandCollection Commands { get; private set; }

        public WorkItemStatus Status
        {
            get { return _Status; }
        }

        /// <summary>Called once the work item has been added to its parent and its handlers are bound.</summary>
        public virtual void OnBuiltUp(string id)
        {
        }

        public void Activate()
        {
            if (_Status == WorkItemStatus.Terminated || _Status == WorkItemStatus.Active)
            {
                return;
            }
            if (Parent != null)
            {
                foreach (WorkItem sibling in Parent.WorkItems)
                {
                    if (sibling != this)
                    {
                        sibling.Deactivate();
                    }
                }
            }
            _Status = WorkItemStatus.Active;
            OnActivated();
        }

        public void Deactivate()
        {
            if (_Status != WorkItemStatus.Active)
            {
                return;
            }
            _Status = WorkItemStatus.Inactive;
            OnDeactivated();
        }

        protected virtual void OnActivated()
        {
        }

        protected virtual void OnDeactivated()
        {
        }

        public void Dispose()
        {
            if (_Status == WorkItemStatus.Terminated)
            {
                return;
            }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            _Status = WorkItemStatus.Terminated;
            foreach (WorkItem child in WorkItems.ToArray())
            {
                child.Dispose();
            }
            foreach (object part in SmartParts.ToArray())
            {
                (part as IDisposable)?.Dispose();
            }
            if (Parent != null)
            {
                Parent.WorkItems.Remove(this);
            }
        }

        /// <summary>Builds an object up inside this work item (the part of ObjectBuilder the code relies on).</summary>
        internal void BuildUp(object item, string id)
        {
            // Unlike CAB, whose ObjectBuilder also injects [ServiceDependency] and [CreateNew]
            // members and wires event publications and subscriptions, this stub does less. For a
            // child work item it only sets the parent and ID, binds [CommandHandler] methods and
            // calls OnBuiltUp. For any other object it only binds handlers to this work item's
            // commands.
            WorkItem child = item as WorkItem;
            if (child != null && child != this)
            {
                child.Parent = this;
                child.ID = id;
                CommandHandlerBinder.Bind(child, child.Commands);
                child.OnBuiltUp(id);
            }
            else
            {
                CommandHandlerBinder.Bind(item, Commands);
            }
        }
    }
}
