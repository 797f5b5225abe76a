/*
 * Filters a tree of items and writes the visible subset of every level into that level's own bulk
 * collection. Subclasses supply two things for any item: its source children, and the collection
 * that shows its visible children. The overriding Filter first suspends change notifications on
 * every visible collection in the tree. It then registers a one-shot Completed handler that
 * resumes them on the dispatcher, compiles the optional filter and sort expressions, and recurses
 * depth-first. An item stays visible when it matches or when any of its descendants matches. Each
 * level's result is queued as an update that replaces the collection only when the result has
 * changed.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;
    using Microsoft.Practices.ServiceLocation;

    public abstract class HierarchicalFilteringViewModelBase<T> : FilteringViewModelBase<T>
    {
        #region Protected Methods

        /// <summary>
        /// Returns parent's source children. Both the traversal and the filter enumerate the result
        /// with foreach, so a null return would throw.
        /// </summary>
        protected abstract ICollection<T> GetSubChildren(T parent);

        /// <summary>
        /// Returns the collection that shows parent's visible children. The filter clears and
        /// refills it, and its notifications stay suspended while a run is in progress.
        /// </summary>
        protected abstract IBulkCollection GetSubFilteredChildren(T parent);

        #endregion Protected Methods

        #region ctor.

        protected HierarchicalFilteringViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            // The root visible collection is refilled with AddRange, so range notification is
            // switched on for it.
            FilteredChildren.SupportsRangeNotification = true;
        }

        #endregion ctor.

        #region Protected PLinq Methods for FilteringViewModelBase<T>

        protected override int Filter(FilterCommandParameter filterCommandParameter, CancellationToken token)
        {
            var dispatcher = this.ServiceLocator.GetDispatcher();
            // Handles are added root first and then level by level. They are disposed in reverse,
            // so the deepest collections are released first and the root last.
            var suspendedHandles = new List<IDisposable>();
            Suspend(this.Children, this.FilteredChildren, this.GetSubChildren, this.GetSubFilteredChildren, suspendedHandles);
            EventHandler<CompletedEventArgs> cmpl = null;
            // The handler refers to itself so that it can unsubscribe on its first call.
            // VerifyAccess throws unless the handler runs on the dispatcher's thread.
            cmpl = (s, e) =>
            {
                dispatcher.VerifyAccess();
                filterCommandParameter.Completed -= cmpl;
                for (int i = suspendedHandles.Count - 1; i >= 0; i--)
                {
                    suspendedHandles[i].Dispose();
                }
            };
            filterCommandParameter.Completed += cmpl;
            // RecursiveCount becomes the total size of the background task created for this run.
            return Filter(dispatcher, filterCommandParameter, this.BackgroundDispatcherService, token, this.Children, this.FilteredChildren, GetSubChildren, GetSubFilteredChildren, this.RecursiveCount);
        }

        private void filterCommandParameter_Completed(object sender, CompletedEventArgs e)
        {
        }

        private static int Filter(Dispatcher dispatcher, FilterCommandParameter filterSelectCommandParameter, BackgroundDispatcherService backgroundDispatcherService, CancellationToken token, ICollection<T> childen, IBulkCollection filteredChildren, Func<T, ICollection<T>> subChildren, Func<T, IBulkCollection> subFilteredChildren, int totalItems)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            if (filterSelectCommandParameter == null)
            {
                throw new ArgumentNullException("filterSelectCommandParameter");
            }

            if (backgroundDispatcherService == null)
            {
                throw new ArgumentNullException("backgroundDispatcherService");
            }

            // A cancelled run closes the command parameter on the UI thread and reports zero
            // visible items before the remaining arguments are checked.
            if (token.IsCancellationRequested)
            {
                dispatcher.Invoke(filterSelectCommandParameter.Close);
                return 0;
            }

            if (childen == null)
            {
                throw new ArgumentNullException("childen");
            }

            if (filteredChildren == null)
            {
                throw new ArgumentNullException("filteredChildren");
            }

            if (subChildren == null)
            {
                throw new ArgumentNullException("subChildren");
            }

            if (subFilteredChildren == null)
            {
                throw new ArgumentNullException("subFilteredChildren");
            }

            using (var taskContainer = backgroundDispatcherService.CreateTask(totalItems, token))
            {
                filterSelectCommandParameter.Attach(taskContainer);

                Func<IEnumerable<T>, IOrderedEnumerable<T>> sortFunc = null;
                if (filterSelectCommandParameter.SortExpression != null)
                {
                    // The sort expression must compile to a function from a sequence of T to an
                    // ordered sequence, or the cast throws.
                    sortFunc = (Func<IEnumerable<T>, IOrderedEnumerable<T>>)filterSelectCommandParameter.SortExpression.Compile();
                }

                if (filterSelectCommandParameter.FilterExpression != null)
                {
                    var filterCompile = (Func<T, bool>)filterSelectCommandParameter.FilterExpression.Compile();
                    return Filter(taskContainer, filterCompile, token, childen, filteredChildren, subChildren, subFilteredChildren, totalItems, sortFunc);
                }

                // Without a filter expression every item matches, so the whole tree becomes
                // visible and the count equals the number of items in it.
                return Filter(taskContainer, _ => true, token, childen, filteredChildren, subChildren, subFilteredChildren, totalItems, sortFunc);
            }
        }

        private static void Suspend(ICollection<T> childen, IBulkCollection visibleChildren, Func<T, ICollection<T>> subChildren, Func<T, IBulkCollection> subVisibleChildren, List<IDisposable> suspendedHandles)
        {
            suspendedHandles.Add(visibleChildren.SuspendNotifications());

            foreach (var item in BreadthFirstTraverse(childen, visibleChildren, subChildren, subVisibleChildren))
            {
                suspendedHandles.Add(item.SuspendNotifications());
            }
        }

        /// <summary>
        /// Yields the visible-children collection of every item, level by level. visibleChildren
        /// itself is not yielded, which is why Suspend adds it separately.
        /// </summary>
        private static IEnumerable<IBulkCollection> BreadthFirstTraverse(ICollection<T> children, IBulkCollection visibleChildren, Func<T, ICollection<T>> subChildren, Func<T, IBulkCollection> subVisibleChildren)
        {
            var q = new Queue<T>();
            foreach (var item in children)
            {
                q.Enqueue(item);
            }

            while (q.Count > 0)
            {
                var current = q.Dequeue();
                yield return subVisibleChildren(current);

                foreach (var item in subChildren(current))
                {
                    q.Enqueue(item);
                }
            }
        }

        /// <summary>
        /// Returns how many items among childen and all their descendants match filterFunc, and
        /// keeps an item when that count for its own subtree is above zero. Example: A does not
        /// match and its only child B does. The call for A's children returns 1, so A's count is 1,
        /// A stays visible, and this level returns 1.
        /// </summary>
        private static int Filter(BackgroundDispatcherServiceTask pc, Func<T, bool> filterFunc, CancellationToken token, ICollection<T> childen, IBulkCollection visibleChildren, Func<T, ICollection<T>> subChildren, Func<T, IBulkCollection> subVisibleChildren, int totalItems, Func<IEnumerable<T>, IOrderedEnumerable<T>> sortFunc)
        {
            // ist filter zu streng kann es sein, das wir keine kinder haben, aber das
            // item selber paßt, oder zumindest seine kinder. Daher hier die Liste, 
            // die dann die sichtbaren kinder beinhaltet.
            var newVisibleChildren = new List<T>();

            // Hier die gesamte Anzahl der sichtbaren Kinder für den durchgeichten ast.
            var overallVisibleChildrenCountForChildren = 0;

            // jedes item eine ebene unter dem aktuellen betrachten.
            foreach (var item in childen)
            {
                // gibt es einen abbruch?, wenn true, dann müssen wir hier auch unbedingt abbrechen!
                if (token.IsCancellationRequested)
                {
                    // On cancellation the partial count is returned at once and no update is
                    // queued for this level, so its collection keeps its previous content.
                    return overallVisibleChildrenCountForChildren;
                }

                // die anzahl der kinder rekursiv gefiltert und dementsprechend auch wieder auf 
                // vorhandensein gefiltert.

                var visibleChildrenCountForChildren = Filter(pc, filterFunc, token, subChildren(item), subVisibleChildren(item), subChildren, subVisibleChildren, totalItems, sortFunc);

                // haben wir jetzt wieder einen abbruch?
                if (token.IsCancellationRequested)
                {
                    return overallVisibleChildrenCountForChildren;
                }

                // hier das selbe spiel für das item zu prüfen:
                // paßt es selber auf die bedingung?
                var explicitVisible = filterFunc(item);

                // wenn ja
                if (explicitVisible)
                {
                    // der gesamt zähler wird ein kind mehr besitzen.
                    visibleChildrenCountForChildren++;
                }

                // addiere das item und deren sichtbaren kinder dazu.
                overallVisibleChildrenCountForChildren += visibleChildrenCountForChildren;

                // sichtbar, wenn es selber oder eines seiner kinder paßt.
                if (visibleChildrenCountForChildren > 0)
                {
                    // Items are kept in source order here; any sorting happens later, inside the
                    // queued update.
                    newVisibleChildren.Add(item);
                }
            }

            // haben wir jetzt wieder einen abbruch?
            if (token.IsCancellationRequested)
            {
                return overallVisibleChildrenCountForChildren;
            }

            // und jetzt an den UI aktualisieren.
            pc.EnqueueInvoke(childen.Count, _ =>
            {
                // A subtree finishes before its parent, so child collections are queued before
                // their parent's. Sorting produces a new list, and an empty result is skipped.
                if (sortFunc != null && newVisibleChildren.Count > 0)
                {
                    newVisibleChildren = sortFunc(newVisibleChildren).ToList();
                }

                // War das neue Rsultat identisch mit dem alten? dann ist es einfacher.
                if (ConsideredEqual(visibleChildren, newVisibleChildren))
                {
                    // An unchanged result leaves the collection untouched, so no Clear or AddRange
                    // notifications are raised.
                    return true;
                }

                if (visibleChildren.Count > 0)
                {
                    // The collection is rebuilt as a whole rather than diffed: it is cleared, then
                    // refilled in one range.
                    visibleChildren.Clear();
                }

                if (newVisibleChildren.Count > 0)
                {
                    visibleChildren.AddRange(newVisibleChildren);
                }

                return true;
            });

            // The caller adds this count to its own item's count to decide whether that item stays
            // visible.
            return overallVisibleChildrenCountForChildren;
        }

        /// <summary>
        /// Equal means the same length and the same instances at the same positions. Distinct but
        /// equal objects, or a reordering, count as a change.
        /// </summary>
        private static bool ConsideredEqual(IBulkCollection visibleChildren, List<T> newVisibleChildren)
        {
            if (visibleChildren.Count != newVisibleChildren.Count)
            {
                return false;
            }

            for (int i = 0; i < visibleChildren.Count; ++i)
            {
                if (!ReferenceEquals(visibleChildren[i], newVisibleChildren[i]))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Protected PLinq Methods for FilteringViewModelBase<T>
    }    
}
