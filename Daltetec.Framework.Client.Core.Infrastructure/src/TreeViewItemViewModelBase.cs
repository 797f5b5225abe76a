using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
  /// <summary>
  /// Treeviewitem viewmodel base class.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "ViewModel is expected to have high coupling.")]
  [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1405:DebugAssertMustProvideMessageText", Justification = "I don' want to")]
  public abstract class TreeViewItemViewModelBase : TitledViewModelBase
  {
    #region Locals
    private bool _IsSelected;
    private bool _IsExpanded;
    #endregion Locals

    #region Properties
    /// <summary>
    /// Gets or sets a collection of items.
    /// </summary>
    public ObservableCollection<TreeViewItemViewModelBase> Items { get; set; }

    /// <summary>
    /// Gets or sets a bool value indication wether the treeviewitem is "pressed" when the application starts.
    /// </summary>
    public bool IsSelected
    {
      get
      {
        return _IsSelected;
      }

      set
      {
        if (_IsSelected != value)
        {
          _IsSelected = value;
          RaisePropertyChanged(() => IsSelected);
        }
      }
    }

    /// <summary>
    /// Gets or sets a bool value indicating wether a treeviewitem expand it's children on startup.
    /// </summary>
    public bool IsExpanded
    {
      get
      {
        return _IsExpanded;
      }

      set
      {
        if (_IsExpanded != value)
        {
          _IsExpanded = value;
          RaisePropertyChanged(() => IsExpanded);
        }
      }
    }

    /// <summary>
    /// Gets the parent treeviewitem.
    /// </summary>
    public TreeViewItemViewModelBase Parent { get; private set; }
    #endregion Properties

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="TreeViewItemViewModelBase"/> class.
    /// </summary>
    /// <param name="serviceLocator">The Unity Service Locator.</param>
    protected TreeViewItemViewModelBase(IServiceLocator serviceLocator)
      : base(serviceLocator)
    {
      Items = new ObservableCollection<TreeViewItemViewModelBase>();
    }
    #endregion Constructors

    #region Child management
    /// <summary>
    /// Add a child treeviewitem.
    /// </summary>
    /// <typeparam name="T">The childitem type.</typeparam>
    /// <returns>The child treeviewitem.</returns>
    public virtual T AddChild<T>() where T : TreeViewItemViewModelBase
    {
      ConstructorInfo ctor = typeof(T).GetConstructor(new[] { typeof(IServiceLocator) });
      T item = (T)ctor.Invoke(new object[] { ServiceLocator });
      item.Parent = this;
      Items.Add(item);
      return item;
    }
    #endregion
  }
}
