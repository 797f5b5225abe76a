/*
 * Backs one filter group in the navigation bar with an editable, validated name, a list of
 * navigation items built on demand, and a command that saves the group. Property-change
 * dependencies are stored per property name and run from this object's own PropertyChanged event.
 * ValidateAsync must be called on the UI thread and queues work in one TaskQueue per property.
 * Validate then runs the registered rules off the UI thread and posts error and IsValidating
 * changes back through the shared ValidationDispatcher. A rename runs from Text through the name
 * rule and IsInEditMode to WriteGroup, persistence and a revalidation by the parent.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
	public class FilterGroupViewModel : FilterGroupViewModelBase, ISupportDependencies, INotifyDataErrorInfo, ICanValidate, IDaltetecRadOutlookBarItem
	{
		/// <summary>
		/// Maps a property name to its callbacks; each entry holds its anchor weakly, so an entry
		/// whose anchor was collected is dropped the next time that property changes.
		/// </summary>
		private Dictionary<string, List<Tuple<WeakReference<object>, Action<object>>>> _Dependencies = new Dictionary<string, List<Tuple<WeakReference<object>, Action<object>>>>();

		private bool _IsAttached;

		/// <summary>
		/// Counts validation runs in progress, both this instance's own Validate runs and those of
		/// sub-validators; IsValidating is set when the count goes from 0 to 1 and cleared when it
		/// returns to 0.
		/// </summary>
		private int _ValidatingThreadsCount;

		/// <summary>
		/// Sum of the error counts over all properties in _Errors; HasErrors reads only this
		/// number.
		/// </summary>
		private int _TotalErrorCount;

		private ConcurrentDictionary<string, List<Func<object, object>>> _ValidationRules = new ConcurrentDictionary<string, List<Func<object, object>>>();

		/// <summary>
		/// One queue per property name, so validations of different properties are queued
		/// independently.
		/// </summary>
		private ConcurrentDictionary<string, TaskQueue> _ValidationQueue = new ConcurrentDictionary<string, TaskQueue>();

		private ConcurrentDictionary<string, List<object>> _Errors = new ConcurrentDictionary<string, List<object>>();

		private bool _IsValidating;

		public Guid _id = Guid.NewGuid();

		private bool _IsDirty;

		private bool _IsChecked = true;

		private ICommand _PersistNewFilterGroupCommand;

		private bool _IsInEditMode;

		private bool _IsUserDefined;

		public Guid Id
		{
			get
			{
				return _id;
			}
		}

		public string Name
		{
			get
			{
				return base.Title;
			}
		}

		public bool IsChecked
		{
			get
			{
				return _IsChecked;
			}
			set
			{
				if (_IsChecked != value)
				{
					_IsChecked = value;
					RaisePropertyChanged(() => IsChecked);
				}
			}
		}

		bool IDaltetecRadOutlookBarItem.IsSelected
		{
			get
			{
				return base.IsSelected;
			}
			set
			{
				base.IsSelected = value;
			}
		}

		private ObservableCollection<NavigationItemViewModelBase> _Items;

		private string _Text;

		private INavigationCmc _NavigationCmc;

		private ApplyFilterGroupsViewModel _ParentViewModel;

		private SubscriptionToken _YearChangedToken;

		private void OnViewModelWithDependenciesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ExecuteDependencies(e.PropertyName);
		}

		/// <summary>
		/// Subscribes to its own PropertyChanged only on the first registration, then appends the
		/// wrapped action under the property's name; when the property changes, the action receives
		/// the anchor cast back to U.
		/// </summary>
		public void AddDependency<T, U>(Expression<Func<T>> property, U anchor, Action<U> action)
		{
			if (!_IsAttached)
			{
				PropertyChanged += OnViewModelWithDependenciesPropertyChanged;
				_IsAttached = true;
			}
			string propertyName = property.ExtractPropertyName();
			List<Tuple<WeakReference<object>, Action<object>>> list = GetList(propertyName);
			list.Add(Tuple.Create(new WeakReference<object>(anchor), (Action<object>)delegate(object u)
			{
				action((U)u);
			}));
		}

		/// <summary>
		/// Returns the stored list for the name, or creates and stores an empty one, so callers may
		/// add to the result directly.
		/// </summary>
		private List<Tuple<WeakReference<object>, Action<object>>> GetList(string propertyName)
		{
			List<Tuple<WeakReference<object>, Action<object>>> list = null;
			if (!_Dependencies.ContainsKey(propertyName))
			{
				list = new List<Tuple<WeakReference<object>, Action<object>>>();
				_Dependencies.Add(propertyName, list);
			}
			else
			{
				list = _Dependencies[propertyName];
			}
			return list;
		}

		private void ExecuteDependencies(string propertyName)
		{
			if (!_Dependencies.ContainsKey(propertyName))
			{
				return;
			}
			List<Tuple<WeakReference<object>, Action<object>>> list = _Dependencies[propertyName];
			// Walks backwards so that RemoveAt does not shift entries not yet visited; with three
			// entries whose middle anchor is gone, index 2 runs, index 1 is removed, and index 0
			// runs.
			for (int num = list.Count - 1; num >= 0; num--)
			{
				object target = null;
				if (list[num].Item1.TryGetTarget(out target))
				{
					list[num].Item2(target);
				}
				else
				{
					list.RemoveAt(num);
				}
			}
		}

		/// <summary>
		/// Static, so one dispatcher is shared by every instance and each constructor overwrites
		/// it; while it is null, ValidateAsync does nothing and Post drops its action.
		/// </summary>
		public static Dispatcher ValidationDispatcher
		{
			get;
			set;
		}

		protected void DisposeValidationQueues()
		{
			if (_ValidationQueue != null)
			{
				foreach (KeyValuePair<string, TaskQueue> item in _ValidationQueue)
				{
					item.Value.Dispose();
				}
				_ValidationQueue = null;
			}
		}

		/// <summary>
		/// Mirrors a child validator's IsValidating into this one by counting the child's changes
		/// in _ValidatingThreadsCount, just like a local Validate run; the argument must also
		/// implement ISupportDependencies, or the cast throws.
		/// </summary>
		protected void AddSubValidator(ICanValidate mergedPermissions)
		{
			((ISupportDependencies)mergedPermissions).AddDependency(() => mergedPermissions.IsValidating, mergedPermissions, (ICanValidate x) => {
				if (mergedPermissions.IsValidating)
				{
					if (Interlocked.Increment(ref _ValidatingThreadsCount) == 1) {
						Post(() => {
							IsValidating = true;
						});
					}
				}
				else if (Interlocked.Decrement(ref _ValidatingThreadsCount) == 0) {
					Post(() => {
						IsValidating = false;
					});
				}
			});
		}

		/// <summary>
		/// Captures the dependant property's name and a compiled getter once; each change of the
		/// watched property then validates the getter's current value.
		/// </summary>
		protected void AddValidationDependency<T, U>(Expression<Func<U>> property, Expression<Func<T>> dependantProperty)
		{
			string propertyName = dependantProperty.ExtractPropertyName();
			Func<T> propertyValue = dependantProperty.Compile();
			this.AddDependency(property, this, delegate
			{
				ValidateAsync(propertyValue.Invoke(), propertyName);
			});
		}

		/// <summary>
		/// Adapts a WPF ValidationRule: the rule runs with the current thread's UI culture, and its
		/// ErrorContent becomes the error, or null when the value is valid.
		/// </summary>
		protected void AddValidationRule<T>(Expression<Func<T>> expr, ValidationRule rule)
		{
			AddValidationRule(expr, delegate(T x)
			{
				System.Windows.Controls.ValidationResult validationResult = rule.Validate(x, Thread.CurrentThread.CurrentUICulture);
				return (!validationResult.IsValid) ? validationResult.ErrorContent : null;
			});
		}

		protected void AddValidationRule<T>(Expression<Func<T>> expr, Func<T, object> rule)
		{
			string propertyName = expr.ExtractPropertyName();
			AddValidationRule(propertyName, rule);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		protected void AddValidationRule<T>(string propertyName, Func<T, object> rule)
		{
			List<Func<object, object>> rules = _ValidationRules.GetOrAdd(propertyName, new List<Func<object, object>>());
			// The rule is wrapped to take object; when it runs, a value that is not a T makes the
			// cast throw.
			rules.Add((object o) => rule((T)o));
		}

		private event EventHandler<DataErrorsChangedEventArgs> _ErrorsChanged;

		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
		{
			add
			{
				_ErrorsChanged += value;
			}
			remove
			{
				_ErrorsChanged -= value;
			}
		}

		/// <summary>
		/// Returns the list stored for the property, or an empty sequence for a null, empty or
		/// unknown name; Validate replaces stored lists instead of changing them, so a list
		/// returned here stays as it was.
		/// </summary>
		public IEnumerable GetErrors(string propertyName)
		{
			List<object> value = null;
			if (!string.IsNullOrEmpty(propertyName) && _Errors.TryGetValue(propertyName, out value))
			{
				return value;
			}
			return Enumerable.Empty<object>();
		}

		public bool HasErrors
		{
			get
			{
				return _TotalErrorCount > 0;
			}
		}

		/// <summary>
		/// Runs the action directly when already on the dispatcher's thread and otherwise queues it
		/// with BeginInvoke; with no dispatcher set, the action is dropped.
		/// </summary>
		private static void Post(Action a)
		{
			if (ValidationDispatcher != null)
			{
				if (!ValidationDispatcher.CheckAccess())
				{
					ValidationDispatcher.BeginInvoke(a);
				}
				else {
					a();
				}
			}
		}

		protected Task ValidateAsync<T>(object value, Expression<Func<T>> propertyExpression)
		{
			return ValidateAsync(value, propertyExpression.ExtractPropertyName());
		}

		/// <summary>
		/// Without a property name or a dispatcher, it returns a no-op task; otherwise the
		/// property's queue hands Validate a cancellation token, which is checked before the rules
		/// run and between them.
		/// </summary>
		protected Task ValidateAsync(object value, [CallerMemberName] string propertyName = null)
		{
			if (propertyName == null)
			{
				return Task.Run(() => { });
			}
			if (ValidationDispatcher == null)
			{
				return Task.Run(() => { });
			}
			if (!ValidationDispatcher.CheckAccess())
			{
				throw new InvalidOperationException("ValidateAsync muss vom UI Thread aus aufgerufen werden.");
			}
			TaskQueue queue = _ValidationQueue.GetOrAdd(propertyName, (string _) => new TaskQueue());
			return queue.OptionalCancelAppendAsync(delegate(CancellationToken t)
			{
				Validate(t, propertyName, value);
			});
		}

		/// <summary>
		/// Runs only off the dispatcher thread; the finally block lowers the in-progress count
		/// again even when the run is cancelled or a rule throws.
		/// </summary>
		private void Validate(CancellationToken token, string propertyName, object value)
		{
			if (ValidationDispatcher == null) {
				return;
			}
			if (ValidationDispatcher.CheckAccess())
			{
				throw new InvalidOperationException("Validate darf nicht vom UI Thread aus aufgerufen werden.");
			}
			try
			{
				if (Interlocked.Increment(ref _ValidatingThreadsCount) == 1)
				{
					Post(delegate {
						IsValidating = true;
					});
				}
				if (_ValidationRules.ContainsKey(propertyName)) {
					if (token.IsCancellationRequested) {
						return;
					}
					List<object> errors = _Errors.GetOrAdd(propertyName, new List<object>());
					// Takes the old errors out of the total before the list is replaced: with a
					// total of 3, 2 of them for Text, the total becomes 1, and each new Text error
					// adds one back.
					Interlocked.Add(ref _TotalErrorCount, -errors.Count);
					errors = new List<object>();
					_Errors[propertyName] = errors;
					// Listeners are told about the cleared list before any rule runs, then again
					// after each error found.
					Post(delegate {
						_ErrorsChanged.SafeInvoke(this, new DataErrorsChangedEventArgs(propertyName));
					});
					foreach (Func<object, object> item in _ValidationRules[propertyName])
					{
						if (token.IsCancellationRequested) {
							return;
						}
						object obj = item(value);
						if (obj != null)
						{
							// Copies the list instead of appending, so a list already returned by
							// GetErrors is never changed.
							errors = new List<object>(errors) { obj };
							_Errors[propertyName] = errors;
							Interlocked.Increment(ref _TotalErrorCount);
							Post(delegate
							{
								_ErrorsChanged.SafeInvoke(this, new DataErrorsChangedEventArgs(propertyName));
							});
						}
					}
				}
			}
			finally
			{
				if (Interlocked.Decrement(ref _ValidatingThreadsCount) == 0) {
					Post(delegate {
						IsValidating = false;
					});
				}
			}
		}

		public bool IsValidating
		{
			get
			{
				return _IsValidating;
			}
			private set
			{
				if (_IsValidating != value)
				{
					_IsValidating = value;
					RaisePropertyChanged(() => IsValidating);
				}
			}
		}

		public bool IsDirty
		{
			get
			{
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

		public ICommand PersistNewFilterGroupCommand
		{
			get
			{
				if (_PersistNewFilterGroupCommand == null) {
					_PersistNewFilterGroupCommand = new RelayCommand(base.ServiceLocator, (object _) => {
						WriteGroup();
					});
				}
				return _PersistNewFilterGroupCommand;
			}
		}

		public bool IsInEditMode
		{
			get
			{
				return _IsInEditMode;
			}
			set
			{
				if (_IsInEditMode != value)
				{
					_IsInEditMode = value;
					// Leaving edit mode commits the group: a free name is written, while a
					// duplicate name keeps the field true, though PropertyChanged still fires;
					// entering edit mode marks the group dirty so that WriteGroup will persist it.
					if (!_IsInEditMode) {
						if (ValidateFilterGroupName() == null) {
							WriteGroup();
						}
						else {
							_IsInEditMode = true;
						}
					}
					else {
						IsDirty = true;
					}
					RaisePropertyChanged(() => IsInEditMode);
				}
			}
		}

		public bool IsUserDefined
		{
			get
			{
				return _IsUserDefined;
			}
			set
			{
				if (_IsUserDefined != value)
				{
					_IsUserDefined = value;
					RaisePropertyChanged(() => IsUserDefined);
				}
			}
		}

		public FilterGroupPocoOld FilterGroupPoco
		{
			get
			{
				return _Poco;
			}
		}

		public override ObservableCollection<NavigationItemViewModelBase> Items
		{
			get
			{
				// Built on the first read and rebuilt after a year change or RefreshGroups sets it
				// back to null.
				if (_Items == null) {
					SetupItems();
				}
				return _Items;
			}
		}

		public string Text
		{
			get
			{
				return _Text;
			}
			set
			{
				if (_Text != value)
				{
					_Text = value;
					RaisePropertyChanged(() => Text);
					// Every change queues validation; Fill can assign _Text directly to skip this
					// step.
					ValidateAsync(value, "Text");
				}
			}
		}

		public FilterGroupViewModel(IServiceLocator serviceLocator, INavigationCmc navCmc, ApplyFilterGroupsViewModel parentViewModel)
			: base(serviceLocator)
		{
			_NavigationCmc = navCmc;
			_ParentViewModel = parentViewModel;
			// A change of the selected year drops the cached items, so the next read of Items
			// rebuilds them.
			_YearChangedToken = serviceLocator.GetInstance<SelectedYearChangedEvent>().Subscribe(delegate
			{
				_Items = null;
			});
			ValidationDispatcher = serviceLocator.GetDispatcher();
			// Text is invalid while another filter group shows the same name.
			AddValidationRule(() => Text, (string t) => ValidateFilterGroupName());
		}

		/// <summary>
		/// validateText chooses whether the loaded title goes through the Text setter, which raises
		/// PropertyChanged and validation, or is written straight into the field.
		/// </summary>
		public void Fill(FilterGroupPocoOld groupPoco, bool validateText = false)
		{
			base.Fill(groupPoco);
			if (validateText)
			{
				Text = base.Title;
			}
			else
			{
				_Text = base.Title;
			}
			IsUserDefined = groupPoco.IsUserDefined;
		}

		protected override void RefreshGroups()
		{
			_Items = null;
			SetupItems();
		}

		/// <summary>
		/// Does nothing unless the group is dirty; an empty IdFilterGroup leads to Create and any
		/// other value to Update, after which the edit flags are cleared, the stored poco is
		/// reloaded and the parent view model revalidates.
		/// </summary>
		private void WriteGroup()
		{
			if (!IsDirty)
			{
				return;
			}
			_Poco.DisplayName = Text;
			_Poco.IsUserDefined = true;
			if (ValidateFilterGroupName() == null)
			{
				Daltetec.Framework.Shared.Core.BusinessEntities.Navigation.PersistAction action = ((!(_Poco.IdFilterGroup == Guid.Empty)) ? Daltetec.Framework.Shared.Core.BusinessEntities.Navigation.PersistAction.Update : Daltetec.Framework.Shared.Core.BusinessEntities.Navigation.PersistAction.Create);
				_NavigationCmc.PersistFilterGroupPoco(_Poco, action);
				IsDirty = false;
				IsInEditMode = false;
				Fill(_Poco);
				_ParentViewModel.ReValidate();
			}
		}

		internal object ValidateFilterGroupName()
		{
			// Compares Text with the shown name of every other group, which is the user-defined
			// name or the localized title, leaving out this group's own poco; returns an error
			// view model when the name is taken and null otherwise.
			if (_NavigationCmc.FindFilterGroup((FilterGroupPocoOld f) => Text == GetDisplayName(f) && !((object)_Poco).Equals((object)f)) != null)
			{
				return
					ValidationHelper.CreateErrorViewModel(
						base.LocalizedResourceProvider,
						"DialogText_FilterGroupAlreadyExists",
						typeof(NavigationResourceStrings).FullName,
						Daltetec.Framework.Shared.Core.BasicServices.Common.ErrorInfoSeverity.Error);
			}
			return null;
		}

		private string GetDisplayName(FilterGroupPocoOld filterGroup)
		{
			if (filterGroup.IsUserDefined)
			{
				return filterGroup.DisplayName;
			}
			return base.LocalizedResourceProvider.GetString(filterGroup.ResxKeyTitle, filterGroup.ResxNameTitle);
		}

		/// <summary>
		/// The root group copies the root container's items; any other group scans the
		/// system-folder registers, searching every register directly for the "register_Stammdaten"
		/// key and only year registers otherwise, where more than one selected year gives each year
		/// an expanded copy that is added only if it holds matches.
		/// </summary>
		private void SetupItems()
		{
			_Items = new ObservableCollection<NavigationItemViewModelBase>();
			if (base.IdFilterGroup == NavigationContainerViewModelBase.RootFiltergroupId) {
				foreach (NavigationItemViewModelBase item in base.NavigationItemContainerViewModel.Root.Items)
				{
					_Items.Add(item);
				}
			}
			else {
				ReadOnlyCollection<IViewModel> readOnlyCollection = _NavigationCmc.FindAllViewModels((IDocument d) => d.FolderStructureType == Daltetec.Framework.Shared.Core.BusinessEntities.Navigation.FolderStructureType.SYSTEM);
				foreach (IViewModel viewModel in readOnlyCollection)
				{
					RegisterViewModel registerViewModel = viewModel as RegisterViewModel;
					if (_Poco.ResxKeyTitle != "register_Stammdaten") {
						if (registerViewModel.IsYear) {
							if (_NavigationCmc.SelectedYears.Count() > 1) {
								RegisterViewModel registerViewModel2 = (RegisterViewModel)registerViewModel.CreateCopy();
								registerViewModel2.IsExpanded = true;
								AddRegistersMatchingGroup(registerViewModel2.Items, registerViewModel);
								if (registerViewModel2.Items.Count > 0) {
									_Items.Add(registerViewModel2);
								}
							}
							else {
								AddRegistersMatchingGroup(_Items, registerViewModel);
							}
						}
					}
					else {
						AddRegistersMatchingGroup(_Items, registerViewModel);
					}
				}
			}
		}

		private void AddRegistersMatchingGroup(ObservableCollection<NavigationItemViewModelBase> col, RegisterViewModel yearRegister)
		{
			// Matches groups by resx key when they have no display name and by display name
			// otherwise; a matching item found anywhere below the register is added unless one of
			// its ancestors is already in the collection.
			List<FilterGroupPocoOld> filtergroups = _NavigationCmc.FindAllFilterGroups((FilterGroupPocoOld fg) => (fg.DisplayName == null && fg.ResxKeyTitle == FilterGroupPoco.ResxKeyTitle) || (fg.DisplayName != null && fg.DisplayName == FilterGroupPoco.DisplayName));
			foreach (NavigationItemViewModelBase item in RecursiveItems(yearRegister, (NavigationItemViewModelBase n) => filtergroups.FirstOrDefault((FilterGroupPocoOld p) => p.IdFilterGroup == n.IdFilterGroup) != null))
			{
				if (!IsParentInList(col, item))
				{
					col.Add(item);
				}
			}
		}

		/// <summary>
		/// True when an ancestor of itemToAdd, found by walking Parent to the top, equals an item
		/// already added; the item itself is not compared.
		/// </summary>
		private bool IsParentInList(ObservableCollection<NavigationItemViewModelBase> addedItems, NavigationItemViewModelBase itemToAdd)
		{
			foreach (NavigationItemViewModelBase addedItem in addedItems)
			{
				for (NavigationItemViewModelBase navigationItemViewModelBase = itemToAdd.Parent; navigationItemViewModelBase != null; navigationItemViewModelBase = navigationItemViewModelBase.Parent)
				{
					if (addedItem.Equals(navigationItemViewModelBase))
					{
						return true;
					}
				}
			}
			return false;
		}

		private NavigationItemViewModelBase FindParentSystemRegister(NavigationItemViewModelBase item)
		{
			for (NavigationItemViewModelBase navigationItemViewModelBase = item; navigationItemViewModelBase != null; navigationItemViewModelBase = navigationItemViewModelBase.Parent)
			{
				if (navigationItemViewModelBase.DocumentPoco.FolderStructureType == Daltetec.Framework.Shared.Core.BusinessEntities.Navigation.FolderStructureType.SYSTEM)
				{
					return navigationItemViewModelBase;
				}
			}
			return null;
		}

		/// <summary>
		/// Queues validation of the current Text as if it had just been set.
		/// </summary>
		internal void ReValidate()
		{
			ValidateAsync(Text, "Text");
		}
	}
}
