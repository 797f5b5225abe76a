/*
 * Holds one node of a multi-select tree grid and keeps its selection in step with the owning
 * tree's SelectedItems collection. Commands built in the constructor drive single, toggle and
 * range (anchor) selection by editing Tree.SelectedItems. They also record Tree.LastActionItem as
 * the anchor for the next range. Each node listens to its own and its children's IsSelected and
 * ChildrenSelection changes to keep a tri-state ChildrenSelection that bubbles up through the
 * parents. ApplyFilters walks the subtree depth first and sets visibility from property getter
 * delegates supplied by the tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
  /// <summary>
  /// Represents a node in the TreeView control.
  /// </summary>
  public class MultiSelectTreeGridItemViewModel : ViewModelBase
  {
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="MultiSelectTreeGridItemViewModel"/> class.
    /// </summary>
    /// <param name="serviceLocator">The Unity Service Locator.</param>
    /// <param name="tree">The items owner.</param>
    public MultiSelectTreeGridItemViewModel(IServiceLocator serviceLocator, MultiSelectTreeGridViewModel tree)
      : base(serviceLocator)
    {
      // Tree is stored first because every selection command and the IsSelected setter read
      // Tree.SelectedItems and Tree.SelectionMode.
      Tree = tree;

      SelectAllChildrenCommand = new DelegateCommand<object>(o =>
        {
          // Negating a bool? keeps null as null, which then falls back to true. A mixed (null) or
          // empty (false) subtree therefore selects every descendant, and a fully selected (true)
          // one deselects them all.
          bool newState = !ChildrenSelection ?? true;
          ExecuteActionOnAllChildren(item => item.IsSelected = newState);
        });
      SelectCommand = new DelegateCommand<object>(SingleSelect);
      ToggleSelectCommand = new DelegateCommand<object>(ToggleSelect);
      AnchorSelectCommand = new DelegateCommand<object>(AnchorSelect);
      AnchorToggleSelectCommand = new DelegateCommand<object>(AnchorToggleSelect);
      // The field initializer assigns Children directly and bypasses the setter's hookup, so the
      // initial collection is subscribed here.
      Children.CollectionChanged += OnChildrenCollectionChanged;
      // The node also listens to its own PropertyChanged. This lets a leaf's IsSelected and
      // ChildrenSelection mirror each other, and lets a parent recompute its summary when its own
      // flags change.
      PropertyChanged += OnChildPropertyChanged;
    }
    #endregion Constructors

    /// <summary>
    /// Gets the items owner.
    /// </summary>
    protected MultiSelectTreeGridViewModel Tree { get; private set; }

    #region Internal
    #region Selection update
    private void SingleSelect(object parameter)
    {
      MakeSingleSelection();
      Tree.LastActionItem = this;
    }

    /// <summary>
    /// Walks SelectedItems from the end so RemoveAt never shifts an index not yet visited. Each
    /// removal makes the tree's collection handler clear that item's IsSelected. Example: with [A,
    /// this, C] it removes C and then A, keeps this and adds nothing; with [A, C] both go and this
    /// is added.
    /// </summary>
    private void MakeSingleSelection()
    {
      bool itemIsSelected = false;

      for (int removeIndex = Tree.SelectedItems.Count - 1; removeIndex >= 0; removeIndex--)
      {
        if (this != Tree.SelectedItems[removeIndex])
        {
          Tree.SelectedItems.RemoveAt(removeIndex);
        }
        else
        {
          itemIsSelected = true;
        }
      }

      if (!itemIsSelected)
      {
        Tree.SelectedItems.Add(this);
      }
    }

    /// <summary>
    /// In Extended mode, toggling a selected node deselects only that node, but toggling an
    /// unselected node replaces the whole selection. In the two multiple modes it flips just this
    /// node. Any other mode returns before LastActionItem is set, so the anchor stays where it was.
    /// </summary>
    private void ToggleSelect(object parameter)
    {
      switch (Tree.SelectionMode)
      {
        case MultiSelectTreeGridSelectionMode.Extended:
          {
            if (IsSelected)
            {
              IsSelected = false;
            }
            else
            {
              MakeSingleSelection();
            }
          }
          break;

        case MultiSelectTreeGridSelectionMode.ExtendedMultiple:
        case MultiSelectTreeGridSelectionMode.Multiple:
          {
            IsSelected = !IsSelected;
          }
          break;

        default:
          {
            return;
          }
      }

      Tree.LastActionItem = this;
    }

    /// <summary>
    /// Range select that replaces the selection. visited starts as a copy of the current selection,
    /// and MakeAnchorSelection crosses out every node it walks and drops walked nodes outside the
    /// range. Whatever is left in visited (nodes after the range end or inside collapsed branches)
    /// is removed afterwards.
    /// </summary>
    private void AnchorSelect(object parameter)
    {
      bool selectionRunning = false;
      List<MultiSelectTreeGridItemViewModel> visited = new List<MultiSelectTreeGridItemViewModel>(Tree.SelectedItems);
      bool selectionStarted = MakeAnchorSelection(this, Tree.LastActionItem, Tree.Children, ref selectionRunning, visited);

      // Remove items that is not hit
      visited.All(t =>
                  {
                    const bool unused = true;
                    // The lambda always returns true through the non-short-circuit |, so All calls
                    // Remove on every element instead of stopping at the first one that was not in
                    // the selection.
                    return (Tree.SelectedItems.Remove(t) | unused);
                  });

      Tree.LastActionItem = this;
    }

    /// <summary>
    /// Range add: passing null for visited turns off every removal, so the nodes between the anchor
    /// and this node are added to the existing selection.
    /// </summary>
    private void AnchorToggleSelect(object parameter)
    {
      bool selectionRunning = false;
      bool selectionStarted = MakeAnchorSelection(this, Tree.LastActionItem, Tree.Children, ref selectionRunning, null);
      Tree.LastActionItem = this;
    }

    /// <summary>
    /// Walks the tree in pre-order, entering only expanded nodes, and selects every node from the
    /// first endpoint met up to the second. selectionRunning is passed by ref so the started state
    /// carries across recursion levels. It returns true once the range is closed, which stops every
    /// caller level. Example with siblings A, B, C, D, anchor B and click D: A lies outside and is
    /// deselected when visited is given, B starts the run, C and D are added, and D closes the
    /// range with true.
    /// </summary>
    private bool MakeAnchorSelection(MultiSelectTreeGridItemViewModel item1, MultiSelectTreeGridItemViewModel item2, IEnumerable<MultiSelectTreeGridItemViewModel> parent, ref bool selectionRunning, List<MultiSelectTreeGridItemViewModel> visited)
    {
      List<MultiSelectTreeGridItemViewModel> itemsToRemove = new List<MultiSelectTreeGridItemViewModel>(Tree.SelectedItems);
      foreach (MultiSelectTreeGridItemViewModel item in parent)
      {
        // Item is visited and does not need to be removed
        if (visited != null && visited.Contains(item))
        {
          visited.Remove(item);
        }

        // Nodes met while the run is open are added unless they are already selected. Before the
        // run starts, range-replace mode removes any selected node it passes.
        if (selectionRunning)
        {
          if (!item.IsSelected)
          {
            Tree.SelectedItems.Add(item);
          }
        }
        // Anchor select
        else
        {
          if (visited != null && item.IsSelected)
          {
            Tree.SelectedItems.Remove(item);
          }
        }

        if (item == item1 || item == item2)
        {
          // Meeting an endpoint while the run is open means this is the second endpoint, already
          // added just above, so the range is complete.
          if (selectionRunning)
          {
            return true;
          }

          selectionRunning = true;

          if (!item.IsSelected)
          {
            Tree.SelectedItems.Add(item);
          }

          // With no anchor (LastActionItem null or collected), or with the anchor equal to the
          // clicked node, the range is this single node.
          if (item1 == item2 || item2 == null)
          {
            return true;
          }
        }

        // Collapsed branches are skipped, so their nodes are neither added nor crossed out of
        // visited.
        if (item.IsExpanded && MakeAnchorSelection(item1, item2, item.Children, ref selectionRunning, visited))
        {
          return true;
        }
      }

      // False means the closing endpoint was not met in this subtree. If the anchor lies in a
      // collapsed branch, the run stays open until the end of the tree.
      return false;
    }
    #endregion Selection update

    #region Children update
    /// <summary>
    /// Added children get this node's OnChildPropertyChanged so their selection changes reach it.
    /// Removed children are unhooked so they stop updating this node.
    /// </summary>
    private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          foreach (MultiSelectTreeGridItemViewModel newItem in e.NewItems)
          {
            newItem.PropertyChanged += OnChildPropertyChanged;
          }

          break;

        case NotifyCollectionChangedAction.Remove:
          foreach (MultiSelectTreeGridItemViewModel newItem in e.OldItems)
          {
            newItem.PropertyChanged -= OnChildPropertyChanged;
          }

          break;
      }
    }

    /// <summary>
    /// Keeps ChildrenSelection as a tri-state summary of the subtree: true when it is all selected,
    /// false when none of it is, and null when it is mixed.
    /// </summary>
    private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "ChildrenSelection" || e.PropertyName == "IsSelected")
      {
        // A leaf has no children to summarise, so its two flags mirror each other. A null
        // ChildrenSelection on a leaf flips IsSelected.
        if (Children.Count == 0)
        {
          if (e.PropertyName == "IsSelected")
          {
            ChildrenSelection = IsSelected;
          }
          else
          {
            IsSelected = ChildrenSelection ?? !IsSelected;
          }

          return;
        }

        bool? internalChildrenSelection = null;
        bool first = true;
        foreach (MultiSelectTreeGridItemViewModel item in Children)
        {
          // A child counts as true or false only when its own IsSelected agrees with its subtree
          // summary, and as null otherwise. Example: children (true, true) and (true, null) count
          // as true and null, so this node becomes null. Children that are all (false, false) give
          // false.
          bool? itemChildSelection = item.IsSelected == item.ChildrenSelection ? item.IsSelected : (bool?)null;
          if (first)
          {
            first = false;
            internalChildrenSelection = itemChildSelection;
          }
          else if (internalChildrenSelection != itemChildSelection)
          {
            // The first disagreement already means mixed, so the remaining children need not be
            // checked.
            ChildrenSelection = null;
            return;
          }
        }

        // Setting ChildrenSelection raises PropertyChanged, which the parent's handler receives,
        // so the summary bubbles up toward the root. An unchanged value raises nothing and ends
        // the chain.
        ChildrenSelection = internalChildrenSelection;
      }
    }
    #endregion Children update

    #region Parent items update
    /// <summary>
    /// Expand all items in tree, navigation and grid.
    /// </summary>
    public void ExpandAll()
    {
      // Only descendants change; this node's own IsExpanded is left as it is, and the same holds
      // for CollapseAll.
      ExecuteActionOnAllChildren(item => item.IsExpanded = true);
    }

    /// <summary>
    /// Collapse all items in tree, navigation and grid.
    /// </summary>
    public void CollapseAll()
    {
      ExecuteActionOnAllChildren(item => item.IsExpanded = false);
    }
    #endregion Parent items update
    #endregion Internal

    #region Protected
    /// <summary>
    /// Execute action on all children.
    /// </summary>
    /// <param name="itemAction">Item action.</param>
    protected void ExecuteActionOnAllChildren(Action<MultiSelectTreeGridItemViewModel> itemAction)
    {
      // Iterative depth-first walk with an explicit stack, so deep trees need no recursion. This
      // node itself is not visited, and IsExpanded does not limit the walk. The action runs before
      // the node's children are pushed, so children that the action adds are visited too.
      Stack<MultiSelectTreeGridItemViewModel> stack = new Stack<MultiSelectTreeGridItemViewModel>();
      foreach (MultiSelectTreeGridItemViewModel item in Children)
      {
        stack.Push(item);
      }

      while (stack.Count != 0)
      {
        MultiSelectTreeGridItemViewModel current = stack.Pop();
        itemAction(current);
        foreach (MultiSelectTreeGridItemViewModel item in current.Children)
        {
          stack.Push(item);
        }
      }
    }
    #endregion Protected

    #region Public
    #region Property selection update


    /// <summary>
    /// SelectAllChildrenCommand + INotifyPropertyChanged Implementation.
    /// </summary>
    private ICommand _SelectAllChildrenCommand;

    /// <summary>
    /// Gets or sets SelectAllChildrenCommand.
    /// </summary>
    public ICommand SelectAllChildrenCommand
    {
      get
      {
        return _SelectAllChildrenCommand;
      }

      set
      {
        if (_SelectAllChildrenCommand != value)
        {
          _SelectAllChildrenCommand = value;
          RaisePropertyChanged(() => SelectAllChildrenCommand);
        }
      }
    }

    /// <summary>
    /// SelectCommand + INotifyPropertyChanged Implementation.
    /// </summary>
    private ICommand _SelectCommand;

    /// <summary>
    /// Gets or sets SelectCommand.
    /// </summary>
    public ICommand SelectCommand
    {
      get
      {
        return _SelectCommand;
      }

      set
      {
        if (_SelectCommand != value)
        {
          _SelectCommand = value;
          RaisePropertyChanged(() => SelectCommand);
        }
      }
    }

    /// <summary>
    /// ToggleSelectCommand + INotifyPropertyChanged Implementation.
    /// </summary>
    private ICommand _ToggleSelectCommand;

    /// <summary>
    /// Gets or sets ToggleSelectCommand.
    /// </summary>
    public ICommand ToggleSelectCommand
    {
      get
      {
        return _ToggleSelectCommand;
      }

      set
      {
        if (_ToggleSelectCommand != value)
        {
          _ToggleSelectCommand = value;
          RaisePropertyChanged(() => ToggleSelectCommand);
        }
      }
    }

    /// <summary>
    /// AnchorSelectCommand + INotifyPropertyChanged Implementation.
    /// </summary>
    private ICommand _AnchorSelectCommand;

    /// <summary>
    /// Gets or sets AnchorSelectCommand.
    /// </summary>
    public ICommand AnchorSelectCommand
    {
      get
      {
        return _AnchorSelectCommand;
      }

      set
      {
        if (_AnchorSelectCommand != value)
        {
          _AnchorSelectCommand = value;
          RaisePropertyChanged(() => AnchorSelectCommand);
        }
      }
    }

    /// <summary>
    /// AnchorToggleSelectCommand + INotifyPropertyChanged Implementation.
    /// </summary>
    private ICommand _AnchorToggleSelectCommand;

    /// <summary>
    /// Gets or sets AnchorToggleSelectCommand.
    /// </summary>
    public ICommand AnchorToggleSelectCommand
    {
      get
      {
        return _AnchorToggleSelectCommand;
      }

      set
      {
        if (_AnchorToggleSelectCommand != value)
        {
          _AnchorToggleSelectCommand = value;
          RaisePropertyChanged(() => AnchorToggleSelectCommand);
        }
      }
    }
    #endregion Property selection update

    #region Properties
    /// <summary>
    /// IsSelected + INotifyPropertyChanged Implementation.
    /// </summary>
    private bool _IsSelected;

    /// <summary>
    /// Gets or sets IsSelected.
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
          // The field is set before Tree.SelectedItems is touched. The tree's collection handler
          // then sets IsSelected back to the same value and finds nothing to change.
          _IsSelected = value;
          // While the tree is pushing a collection change into this node, writing back would
          // re-enter its handler, which throws. The collection is therefore edited only for
          // changes that start here.
          if (!Tree.IsUpdatingSelectedItems)
          {
            if (value)
            {
              Tree.SelectedItems.Add(this);
            }
            else
            {
              Tree.SelectedItems.Remove(this);
            }
          }

          // Raising after the collection update lets OnChildPropertyChanged refresh
          // ChildrenSelection on this node and then on its parent.
          RaisePropertyChanged(() => IsSelected);
        }
      }
    }

    /// <summary>
    /// ChildrenSelection + INotifyPropertyChanged Implementation.
    /// </summary>
    private bool? _ChildrenSelection;

    /// <summary>
    /// Gets or sets ChildrenSelection.
    /// </summary>
    public bool? ChildrenSelection
    {
      get
      {
        return _ChildrenSelection;
      }

      set
      {
        if (_ChildrenSelection != value)
        {
          _ChildrenSelection = value;
          RaisePropertyChanged(() => ChildrenSelection);
        }
      }
    }

    /// <summary>
    /// IsExpanded + INotifyPropertyChanged Implementation.
    /// </summary>
    private bool _IsExpanded = true;

    /// <summary>
    /// Gets or sets IsExpanded.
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
    /// IsVisible + INotifyPropertyChanged Implementation.
    /// </summary>
    private bool _IsVisible = true;

    /// <summary>
    /// Gets or sets IsVisible.
    /// </summary>
    public bool IsVisible
    {
      get
      {
        return _IsVisible;
      }

      set
      {
        if (_IsVisible != value)
        {
          _IsVisible = value;
          RaisePropertyChanged(() => IsVisible);
        }
      }
    }
    #endregion Properties

    #region Children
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
          // Moves the CollectionChanged hookup from the old collection to the new one.
          if (_Children != null)
          {
            _Children.CollectionChanged -= OnChildrenCollectionChanged;
          }

          _Children = value;
          if (_Children != null)
          {
            _Children.CollectionChanged += OnChildrenCollectionChanged;
          }

          RaisePropertyChanged(() => Children);
        }
      }
    }
    #endregion Children

    #region Property visibility update
    /// <summary>
    /// Apply filters.
    /// </summary>
    /// <param name="filters">Filters.</param>
    internal protected virtual void ApplyFilters(IEnumerable<Tuple<string, Delegate, object>> filters)
    {
      // Post-order: children are filtered first, so this node stays visible when any descendant is
      // visible, even if it fails the filters itself. All returns true for an empty filter set, so
      // clearing every filter shows every node. Each node is also expanded so that matches are not
      // hidden in collapsed branches.
      bool hasVisibleChildren = false;
      foreach (MultiSelectTreeGridItemViewModel item in Children)
      {
        item.ApplyFilters(filters);
        hasVisibleChildren |= item.IsVisible;
      }

      IsExpanded = true;
      IsVisible = hasVisibleChildren || filters.All(IsRowVisible);
    }

    /// <summary>
    /// Check wether the row should be visible or not.
    /// </summary>
    /// <param name="filter">Filter to check.</param>
    /// <returns>True or false.</returns>
    internal protected virtual bool IsRowVisible(Tuple<string, Delegate, object> filter)
    {
      // An empty filter text lets every row pass. Otherwise the row passes when the getter's
      // value, as text, contains the filter text, using a case-sensitive ordinal match. Example:
      // filter "ab" passes "cabin" but not "Abc", and a null property value fails.
      if (string.IsNullOrEmpty(filter.Item3.ToString()))
      {
        return true;
      }

      // Item2 is an open getter delegate, and this node is passed in as its instance argument.
      object value = filter.Item2.DynamicInvoke(new object[] { this });
      return value != null && value.ToString().Contains(filter.Item3.ToString());
    }
    #endregion Property visibility update
    #endregion Public
  }
}
