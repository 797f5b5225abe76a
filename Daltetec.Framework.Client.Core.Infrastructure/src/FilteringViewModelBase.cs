/*
 * A view model with a collection (Children) of which the visible part is kept in
 * FilteredChildren. The FilterCommand takes a FilterCommandParameter and runs Filter in the
 * background, cancelling a filter still running; the UI updates go through the
 * BackgroundDispatcherService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class FilteringViewModelBase<T> : TitledViewModelBase
    {
        private readonly TaskQueue _FilterQueue = new TaskQueue();
        private BulkObservableCollection<T> _Children = new BulkObservableCollection<T>();
        private BulkObservableCollection<T> _FilteredChildren = new BulkObservableCollection<T>();
        private BackgroundDispatcherService _BackgroundDispatcherService;
        private ICommand _FilterCommand;

        protected FilteringViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public BulkObservableCollection<T> Children
        {
            get { return _Children; }
            set
            {
                if (_Children != value)
                {
                    _Children = value;
                    RaisePropertyChanged(() => Children);
                }
            }
        }

        public BulkObservableCollection<T> FilteredChildren
        {
            get { return _FilteredChildren; }
            set
            {
                if (_FilteredChildren != value)
                {
                    _FilteredChildren = value;
                    RaisePropertyChanged(() => FilteredChildren);
                }
            }
        }

        protected BackgroundDispatcherService BackgroundDispatcherService
        {
            get { return _BackgroundDispatcherService ?? (_BackgroundDispatcherService = ServiceLocator.GetInstance<BackgroundDispatcherService>()); }
        }

        /// <summary>
        /// Die Anzahl aller Elemente (in Bäumen mit allen Unterelementen), nach der der Fortschritt gemessen wird.
        /// </summary>
        protected virtual int RecursiveCount
        {
            get { return Children.Count; }
        }

        /// <summary>
        /// Filtert mit dem FilterCommandParameter im Hintergrund; ein noch laufender Filter wird abgebrochen.
        /// </summary>
        public ICommand FilterCommand
        {
            get
            {
                return _FilterCommand ?? (_FilterCommand = new RelayCommand(ServiceLocator,
                    p => _FilterQueue.CancelAppendAsync(token => Filter((FilterCommandParameter)p, token)),
                    p => p is FilterCommandParameter));
            }
        }

        /// <summary>
        /// Schreibt die Elemente von Children, die der Filter durchlässt (sortiert, falls angegeben), in
        /// FilteredChildren und liefert ihre Anzahl.
        /// </summary>
        protected virtual int Filter(FilterCommandParameter filterCommandParameter, CancellationToken token)
        {
            var filter = (Func<T, bool>)filterCommandParameter.FilterExpression.Compile();
            List<T> visible = Children.Where(filter).ToList();
            if (filterCommandParameter.SortExpression != null)
            {
                visible = ((Func<IEnumerable<T>, IOrderedEnumerable<T>>)filterCommandParameter.SortExpression.Compile())(visible).ToList();
            }

            using (BackgroundDispatcherServiceTask task = BackgroundDispatcherService.CreateTask(RecursiveCount, token))
            {
                filterCommandParameter.Attach(task);
                if (!token.IsCancellationRequested)
                {
                    task.EnqueueInvoke(RecursiveCount, () =>
                    {
                        FilteredChildren.Clear();
                        FilteredChildren.AddRange(visible);
                    });
                }
            }

            return visible.Count;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _FilterQueue.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
