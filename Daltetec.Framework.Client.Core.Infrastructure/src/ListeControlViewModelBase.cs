/*
 * Manages an editable list of item view models, each built by the injected factory and wrapping
 * one POCO. It tracks whether the list as a whole is dirty, read-only or has errors. Initialize
 * replaces the whole list from POCOs and resets the dirty flag. Paste and add append a new
 * selected item and mark the list dirty, while delete removes the selected item after a
 * confirmation and raises ListeItemDeleted. The read-only flag is pushed down to every item and
 * disables all four commands. GetUpdatetPocos asks each item to write back its POCO and collects
 * the non-null ones.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.ServiceLocation;
    using Telerik.Windows.Controls.GridView;

    public abstract class ListeControlViewModelBase<TPoco> : ControlViewModelBase
    {
        /// <summary>
        /// Called once per new item, both by Initialize and for added or pasted rows.
        /// </summary>
        private Func<IServiceLocator, ListeItemControlViewModelBase<TPoco>> _ItemFactory;

        private BulkObservableCollection<ListeItemControlViewModelBase<TPoco>> _ListeItems = new BulkObservableCollection<ListeItemControlViewModelBase<TPoco>>();

        private bool _IsDirty = false;

        private bool _IsReadOnly;

        private ListeItemControlViewModelBase<TPoco> _SelectedItem;

        public ListeControlViewModelBase(IServiceLocator serviceLocator, Func<IServiceLocator, ListeItemControlViewModelBase<TPoco>> itemFactory)
            : base(serviceLocator)
        {
            _ItemFactory = itemFactory;
        }

        public virtual void Initialize(List<TPoco> pocos = null)
        {
            // Items are built into a new collection that is assigned in one step, so ListeItems
            // raises a single change for the whole list.
            var listeItems = new BulkObservableCollection<ListeItemControlViewModelBase<TPoco>>();

            if (pocos != null)
            {
                foreach (var poco in pocos)
                {
                    var itemViewModel = _ItemFactory.Invoke(ServiceLocator);
                    itemViewModel.Initialize(poco);
                    itemViewModel.PropertyChanged += ViewModel_IsDirtyPropertyChanged;
                    // Each item takes the list's current read-only state; later changes reach it
                    // through the IsReadOnly setter.
                    itemViewModel.IsReadOnly = IsReadOnly;
                    listeItems.Add(itemViewModel);
                }
            }

            ListeItems = listeItems;
            // Update addnew row
            RaisePropertyChanged(() => NewRowPosition);
            // The flag is reset last, so a freshly loaded list starts clean.
            IsDirty = false;
        }

        public BulkObservableCollection<ListeItemControlViewModelBase<TPoco>> ListeItems
        {
            get
            {
                return _ListeItems;
            }
            set
            {
                if (_ListeItems != value)
                {
                    _ListeItems = value;
                    RaisePropertyChanged(() => ListeItems);
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool HasErrors
        {
            get
            {
                // True as soon as any item reports errors; an empty list has none.
                return ListeItems.Where(item => item.HasErrors).Count() != 0;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsDirty
        {
            get
            {
                // A read-only list never reports dirty. The stored flag keeps its value, though,
                // and shows again once the list becomes editable.
                if (IsReadOnly)
                {
                    return false;
                }
                return _IsDirty;
            }
            set
            {
                if (_IsDirty != value)
                {
                    _IsDirty = value;
                    RaisePropertyChanged(() => IsDirty);
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool IsReadOnly
        {
            get
            {
                return _IsReadOnly;
            }
            set
            {
                if (_IsReadOnly != value)
                {
                    _IsReadOnly = value;
                    RaisePropertyChanged(() => IsReadOnly);
                    // NewRowPosition depends on this flag, so its change is raised as well.
                    RaisePropertyChanged(() => NewRowPosition);
                    foreach (var item in ListeItems)
                    {
                        item.IsReadOnly = _IsReadOnly;
                    }
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public GridViewNewRowPosition NewRowPosition
        {
            get
            {
                // Editable lists place the new-row entry at the top, read-only lists at the
                // bottom.
                if (!IsReadOnly)
                {
#pragma warning disable CPR069 // Use Magic Numbers as method arguments.
                    return GridViewNewRowPosition.Top;
#pragma warning restore CPR069 // Use Magic Numbers as method arguments.
                }
                else
                {
#pragma warning disable CPR069 // Use Magic Numbers as method arguments.
                    return GridViewNewRowPosition.Bottom;
#pragma warning restore CPR069 // Use Magic Numbers as method arguments.
                }
            }
        }

        public ListeItemControlViewModelBase<TPoco> SelectedItem
        {
            get
            {
                return _SelectedItem;
            }
            set
            {
                if (_SelectedItem != value)
                {
                    _SelectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        public event EventHandler<ItemChangedEventArgs<TPoco>> ListeItemDeleted;

        private TPoco _CopiedPoco;
        public TPoco CopiedPoco
        {
            get { return _CopiedPoco; }
            protected internal set { _CopiedPoco = value; }
        }

        [System.ComponentModel.Browsable(false)]
        public ICommand CopyCommand
        {
            get
            {
                // Created on first access and reused afterwards; CanCopy decides whether it can
                // execute.
                if (_CopyCommand == null)
                {
                    _CopyCommand = new RelayCommand(ServiceLocator, ExecuteCopy, CanCopy);
                }
                return _CopyCommand;
            }
        }
        private ICommand _CopyCommand;
        protected virtual bool CanCopy(object parameter)
        {
            return !IsReadOnly && SelectedItem != null && SelectedItem.Poco != null;
        }
        protected virtual void ExecuteCopy(object parameter)
        {
            // Only the reference is stored. The copy itself is produced at paste time by
            // GetClonedPoco.
            CopiedPoco = this.SelectedItem.Poco;
        }

        [System.ComponentModel.Browsable(false)]
        public ICommand PasteCommand
        {
            get
            {
                if (_PasteCommand == null)
                {
                    _PasteCommand = new RelayCommand(ServiceLocator, ExecutePaste, CanPaste);
                }
                return _PasteCommand;
            }
        }
        private ICommand _PasteCommand;
        protected virtual bool CanPaste(object parameter)
        {
            return !IsReadOnly && this.CopiedPoco != null;
        }
        protected virtual void ExecutePaste(object parameter)
        {
            // Appends an empty item, selects it and marks the list dirty before the pasted data is
            // applied to it.
            ListeItemControlViewModelBase<TPoco> viewModel = CreateNewItemViewModel();
            // The base GetClonedPoco returns default(TPoco), so a subclass supplies the actual
            // copy.
            TPoco poco = GetClonedPoco();
            viewModel.Initialize(poco);
            IsDirty = true;
        }

        [System.ComponentModel.Browsable(false)]
        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                {
                    _DeleteCommand = new RelayCommand(ServiceLocator, (p) => DeleteItem(this.SelectedItem), CanDelete);
                }
                return _DeleteCommand;
            }
        }
        private ICommand _DeleteCommand;
        protected virtual bool CanDelete(object obj)
        {
            return !IsReadOnly && SelectedItem != null;
        }
        protected virtual void DeleteItem(ListeItemControlViewModelBase<TPoco> item)
        {
            // Nothing changes unless the user answers Yes in the confirmation dialog, whose
            // message is DeleteListeItemMessage.
            if (SharedFunctions.ShowMessageBox(ServiceLocator, SharedFunctions.GetResourceString<DialogResources>(LocalizedResourceProvider, "DeleteDialog_Title"), DeleteListeItemMessage, DialogButtonsKind.YesNo, DialogImageKind.Question) == DialogResult.Yes)
            {
                if (ListeItems.Contains(item))
                {
                    this.ListeItems.Remove(item);
                }
                this.SelectedItem = null;
                // ListeItemDeleted is raised only for items that carry a POCO. Deleting does not
                // set IsDirty by itself.
                if (item.Poco != null)
                {
                    ListeItemDeleted.SafeInvoke(this, new ItemChangedEventArgs<TPoco>(item.Poco));
                }
            }
        }

        [System.ComponentModel.Browsable(false)]
        public ICommand AddNewItemCommand
        {
            get
            {
                if (_AddNewItemCommand == null)
                {
                    _AddNewItemCommand = new RelayCommand(ServiceLocator, (p) => AddNewItem(), p => !IsReadOnly);
                }

                return _AddNewItemCommand;
            }
        }
        private ICommand _AddNewItemCommand;
        /// <summary>
        /// Adding works through CreateNewItemViewModel, which appends the item, selects it and
        /// marks the list dirty.
        /// </summary>
        protected virtual void AddNewItem()
        {
            var viewModel = CreateNewItemViewModel();
        }

        protected virtual TPoco GetClonedPoco()
        {
            return default(TPoco);
        }

        /// <summary>
        /// New items start expanded, are subscribed for dirty tracking, appended and selected.
        /// Unlike Initialize, this path sets no POCO on them.
        /// </summary>
        private ListeItemControlViewModelBase<TPoco> CreateNewItemViewModel()
        {
            var viewModel = _ItemFactory.Invoke(ServiceLocator);
            viewModel.IsExpanded = true;
            viewModel.PropertyChanged += ViewModel_IsDirtyPropertyChanged;
            ListeItems.Add(viewModel);
            IsDirty = true;
            SelectedItem = viewModel;
            return viewModel;
        }

        private void ViewModel_IsDirtyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Once the list is dirty, further notices are ignored. Only a change to an item's
            // IsDirty can set the flag.
            if (IsDirty || e.PropertyName != "IsDirty")
            {
                return;
            }

            var vm = sender as ListeItemControlViewModelBase<TPoco>;
            if (vm != null)
            {
                if (vm.IsDirty)
                {
                    // An item becoming clean never clears the list's flag; only Initialize or a
                    // caller resets it.
                    IsDirty = true;
                }
            }
        }

        public List<TPoco> GetUpdatetPocos()
        {
            // UpdatePoco runs on every item first, so each POCO reflects that item's edits. Items
            // without a POCO are left out.
            var buybacks = new List<TPoco>();
            foreach (var buybackSetting in ListeItems)
            {
                buybackSetting.UpdatePoco();
                if (buybackSetting.Poco != null)
                {
                    buybacks.Add(buybackSetting.Poco);
                }
            }
            return buybacks;
        }

        public string DeleteListeItemMessage { get; protected set; }
    }

    /// <summary>
    /// Carries the POCO of a changed item. The constructor does not set IsDirtyPoco, so it stays
    /// false unless the sender sets it.
    /// </summary>
    public class ItemChangedEventArgs<TPoco> : EventArgs
    {
        /// <param name="poco">POCO instance.</param>
        public ItemChangedEventArgs(TPoco poco)
        {
            Poco = poco;
        }

        public TPoco Poco { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the current poco is dirty or new.
        /// </summary>
        public bool IsDirtyPoco { get; set; }
    }
}
