/*
 * Owns the root nodes of a multi-select tree grid, the shared SelectedItems collection and the
 * range anchor used by its item view models. Changes to SelectedItems are pushed into each item's
 * IsSelected while IsUpdatingSelectedItems is set. The items' IsSelected setter checks that flag,
 * so the two stay in step without looping. FilterCommand records a property name and value in a
 * cache of getter delegates built by reflection. It then hands every filter with a non-null value
 * down to the roots' ApplyFilters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Composite.Presentation.Commands;
using System.Windows.Input;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
  /// <summary>
  /// Represents an MultiSelectTreeGridView.
  /// </summary>
  public class MultiSelectTreeGridViewModel : ViewModelBase
  {
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="MultiSelectTreeGridViewModel"/> class.
    /// </summary>
    /// <param name="serviceLocator">The Unity Service Locator.</param>
    public MultiSelectTreeGridViewModel(IServiceLocator serviceLocator)
      : base(serviceLocator)
    {
      // Can-execute mirrors the execute guards: the command is disabled while there are no roots
      // or the parameter is not an IFilterCommandParameter.
      FilterCommand = new DelegateCommand<object>(ExecuteFilterCommand, CanExecuteFilterCommand);
      // Assigned through the setter so that OnSelectedItemsCollectionChanged gets hooked to the
      // collection.
      SelectedItems = new ObservableCollection<MultiSelectTreeGridItemViewModel>();
    }
    #endregion Constructors

    #region Properties
    /// <summary>
    /// Children + INotifyPropertyChanged Implementation.
    /// </summary>
    private ObservableCollection<MultiSelectTreeGridItemViewModel> _Children = new ObservableCollection<MultiSelectTreeGridItemViewModel>();

    /// <summary>
    /// Gets or sets Children.
    /// </summary>
    public ObservableCollection<MultiSelectTreeGridItemViewModel> Children
    {
      get
      {
        return _Children;
      }

      set
      {
        if (_Children != value)
        {
          _Children = value;
          RaisePropertyChanged(() => Children);
        }
      }
    }

    /// <summary>
    /// SelectedItems + INotifyPropertyChanged Implementation.
    /// </summary>
    private ObservableCollection<MultiSelectTreeGridItemViewModel> _SelectedItems;

    /// <summary>
    /// Gets or sets SelectedItems.
    /// </summary>
    public ObservableCollection<MultiSelectTreeGridItemViewModel> SelectedItems
    {
      get
      {
        return _SelectedItems;
      }

      set
      {
        if (_SelectedItems != value)
        {
          // Moves the handler to the new collection. Items of the old collection keep their
          // IsSelected values.
          if (_SelectedItems != null)
          {
            _SelectedItems.CollectionChanged -= OnSelectedItemsCollectionChanged;
          }

          _SelectedItems = value;
          if (_SelectedItems != null)
          {
            _SelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
          }

          RaisePropertyChanged(() => SelectedItems);
        }
      }
    }

    /// <summary>
    /// SelectionMode + INotifyPropertyChanged Implementation.
    /// </summary>
    private MultiSelectTreeGridSelectionMode _SelectionMode = MultiSelectTreeGridSelectionMode.Extended;

    /// <summary>
    /// Gets or sets SelectionMode.
    /// </summary>
    public MultiSelectTreeGridSelectionMode SelectionMode
    {
      get
      {
        return _SelectionMode;
      }

      set
      {
        if (_SelectionMode != value)
        {
          _SelectionMode = value;
          RaisePropertyChanged(() => SelectionMode);
        }
      }
    }
    #endregion

    #region Internal
    #region Selection update
    /// <summary>
    /// True only while OnSelectedItemsCollectionChanged runs. Item setters read it to skip writing
    /// back into SelectedItems.
    /// </summary>
    internal bool IsUpdatingSelectedItems { get; private set; }

    /// <summary>
    /// Collection changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The events.</param>
    private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // A second change to SelectedItems while one is being pushed into items would mean an item
      // wrote back. That change is refused instead of recursing.
      if (IsUpdatingSelectedItems)
      {
        throw new InvalidOperationException();
      }

      try
      {
        IsUpdatingSelectedItems = true;
        switch (e.Action)
        {
          case NotifyCollectionChangedAction.Add:
            foreach (MultiSelectTreeGridItemViewModel newItem in e.NewItems)
            {
              newItem.IsSelected = true;
            }

            break;

          case NotifyCollectionChangedAction.Remove:
            foreach (MultiSelectTreeGridItemViewModel oldItem in e.OldItems)
            {
              oldItem.IsSelected = false;
            }

            break;

          case NotifyCollectionChangedAction.Reset:
            // Reset carries no OldItems, so every node of the whole tree, expanded or not, is
            // cleared instead.
            Stack<MultiSelectTreeGridItemViewModel> stack = new Stack<MultiSelectTreeGridItemViewModel>(Children);
            while (stack.Count != 0)
            {
              MultiSelectTreeGridItemViewModel item = stack.Pop();
              item.IsSelected = false;
              foreach (MultiSelectTreeGridItemViewModel child in item.Children)
              {
                stack.Push(child);
              }
            }

            break;
        }
      }
      finally
      {
        // Cleared in finally so that an exception from an item does not leave the flag set, which
        // would make every later selection change throw.
        IsUpdatingSelectedItems = false;
      }
    }

    /// <summary>
    /// Gets or sets LastActionItem.
    /// </summary>
    private WeakReference _LastActionItem;
    /// <summary>
    /// Held weakly so the anchor does not keep a node alive after it leaves the tree. The getter
    /// returns null when nothing was set, null was set or the node was collected, and range
    /// selection treats that as having no anchor.
    /// </summary>
    internal MultiSelectTreeGridItemViewModel LastActionItem
    {
      get
      {
        return _LastActionItem != null && _LastActionItem.IsAlive ? _LastActionItem.Target as MultiSelectTreeGridItemViewModel : null;
      }

      set
      {
        _LastActionItem = new WeakReference(value);
      }
    }
    #endregion Selection update
    #endregion Internal

    #region Protected
    #region Filter update
    /// <summary>
    /// Create a strongly typed open delegate.
    /// </summary>
    /// <typeparam name="TProperty">The property's return type.</typeparam>
    /// <param name="property">The property expression.</param>
    /// <returns>An open delegate representing invocation of the property expression.</returns>
    protected static Delegate CreateOpenDelegate<TProperty>(Expression<Func<TProperty>> property)
    {
      // The expression must be a property access such as () => item.Name. Any other body leaves
      // bodyExpression or propertyInfo null, and a following line throws NullReferenceException.
      // The private generic CreateDelegate is reached through reflection because the declaring
      // type is only known at runtime.
      var bodyExpression = property.Body as MemberExpression;
      var propertyInfo = bodyExpression.Member as PropertyInfo;

      var getter = propertyInfo.GetGetMethod();
      var genericMethod = typeof(MultiSelectTreeGridViewModel).GetMethod("CreateDelegate", BindingFlags.NonPublic | BindingFlags.Static);
      // Example: a string property obtained through node type N yields CreateDelegate<string, N>,
      // which returns a Func<N, string>.
      genericMethod = genericMethod.MakeGenericMethod(typeof(TProperty), propertyInfo.ReflectedType);
      return (Delegate)genericMethod.Invoke(null, new object[] { getter });
    }

    private static Delegate CreateDelegate<TProperty, TChild>(MethodInfo method)
    {
      // A null first argument with an instance getter gives an open delegate whose single
      // parameter is the instance. One delegate can then read the property from any node of that
      // type.
      return Delegate.CreateDelegate(typeof(Func<TChild, TProperty>), null, method);
    }

    private void ExecuteFilterCommand(object parameter)
    {
      if (Children.Count == 0)
      {
        return;
      }

      IFilterCommandParameter filterParameter = parameter as IFilterCommandParameter;
      if (filterParameter == null)
      {
        return;
      }

      // The cache entry is updated first. Filters whose value is null are then left out, so
      // sending a null value removes that property's filter while the others stay applied.
      UpdateFilterCache(filterParameter.FilterPropertyName, filterParameter.FilterValue);
      ApplyFilters(_MultiSelectTreeGridFilterCache.Where(kvp => kvp.Value.FilterValue != null).Select(kvp => Tuple.Create(kvp.Key, kvp.Value.GetPropertyDelegate, kvp.Value.FilterValue)));
    }

    /// <summary>
    /// Apply filters.
    /// </summary>
    /// <param name="filters">Filters.</param>
    protected virtual void ApplyFilters(IEnumerable<Tuple<string, Delegate, object>> filters)
    {
      // Each root filters its own subtree, children first.
      foreach (MultiSelectTreeGridItemViewModel item in Children)
      {
        item.ApplyFilters(filters);
      }
    }

    private bool CanExecuteFilterCommand(object parameter)
    {
      if (Children.Count == 0)
      {
        return false;
      }

      IFilterCommandParameter filterParameter = parameter as IFilterCommandParameter;
      if (filterParameter == null)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// FilterCommand + INotifyPropertyChanged Implementation.
    /// </summary>
    private ICommand _FilterCommand;

    /// <summary>
    /// Gets or sets FilterCommand.
    /// </summary>
    public ICommand FilterCommand
    {
      get
      {
        return _FilterCommand;
      }

      set
      {
        if (_FilterCommand != value)
        {
          _FilterCommand = value;
          RaisePropertyChanged(() => FilterCommand);
        }
      }
    }
    #endregion Filter update
    #endregion Protected

    #region Private
    #region Filter update
    /// <summary>
    /// Keyed by property name. Each entry keeps the getter delegate, built once per name, and the
    /// latest filter value.
    /// </summary>
    private Dictionary<string, MultiSelectTreeGridFilterCacheItem> _MultiSelectTreeGridFilterCache = new Dictionary<string, MultiSelectTreeGridFilterCacheItem>();

    private void UpdateFilterCache(string filterPropertyName, object filterValue)
    {
      if (!_MultiSelectTreeGridFilterCache.ContainsKey(filterPropertyName))
      {
        CreateCacheItem(filterPropertyName);
      }

      _MultiSelectTreeGridFilterCache[filterPropertyName].FilterValue = filterValue;
    }

    private void CreateCacheItem(string filterPropertyName)
    {
      // The property is looked up on the runtime type of the first root, so the delegate's
      // parameter is that type. A name not found there leaves filterPropertyInfo null, and the
      // next lines throw. The empty check in ExecuteFilterCommand guarantees that Children[0]
      // exists.
      PropertyInfo filterPropertyInfo = Children[0].GetType().GetProperty(filterPropertyName);
      MethodInfo genericMethod = typeof(MultiSelectTreeGridViewModel).GetMethod("CreateDelegate", BindingFlags.NonPublic | BindingFlags.Static);
      genericMethod = genericMethod.MakeGenericMethod(filterPropertyInfo.PropertyType, filterPropertyInfo.ReflectedType);
      Delegate getParameterValueDelegateCache = (Delegate)genericMethod.Invoke(null, new object[] { filterPropertyInfo.GetGetMethod() });
      _MultiSelectTreeGridFilterCache.Add(filterPropertyName, new MultiSelectTreeGridFilterCacheItem(getParameterValueDelegateCache));
    }
    #endregion Filter update
    #endregion Private
  }
}
