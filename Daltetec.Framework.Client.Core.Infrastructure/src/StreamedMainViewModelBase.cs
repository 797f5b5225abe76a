/*
 * Coordinates a list view model and a detail view model on top of a streamed base view model.
 * SetupMain creates both on the UI thread and wires them together: selecting a list row loads the
 * detail, and saving the detail refreshes the list row. It also gathers report templates from both
 * children and gives them one shared ReportDataChanged container. Reloads and detail switches
 * first pass a dirty check that can prompt the user to save or discard. SetupMain must run before
 * data reads, streaming updates or report requests, because those use both children and the
 * template list without null checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using Microsoft.Practices.ServiceLocation;

using Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties;
using Daltetec.Framework.Shared.Core.SharedFunctions;


namespace Daltetec.Framework.Client.Core.Infrastructure
{
	public abstract class StreamedMainViewModelBase<TListeViewModel, TListeItemViewModel, TDetailItemViewModel, TPoco, TService>
		: StreamedBusinessApplicationViewModelBase<TService, TPoco, TListeItemViewModel>, ISupportsReporting
		where TListeViewModel : ListeViewModelBase<TListeItemViewModel, TPoco>
		where TListeItemViewModel : ListeItemViewModelBase<TPoco>
		where TDetailItemViewModel : DetailItemViewModelBase<TPoco>
		where TService : class
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StreamedMainViewModelBase{TListeViewModel, TListeItemViewModel, TDetailItemViewModel, TPoco, TService}"/> class.
		/// </summary>
		/// <param name="serviceLocator">The service locator.</param>
		/// <param name="cmc">The optional cache.</param>
		public StreamedMainViewModelBase(IServiceLocator serviceLocator, CachedTransaktionalCmcBase<TService, TPoco> cmc = null)
			: base(serviceLocator)
		{

			// Created here so that SetupMain can hand this same container to both child view
			// models.
			this.ReportDataChanged = new EventContainer<ReportTemplateTypeEventArgs>();
			this.DocumentPropertiesAccepted = true;

			// May be null, in which case StreamingUpdateAction caches nothing.
			this.Cmc = cmc;

		}

		public CachedTransaktionalCmcBase<TService, TPoco> Cmc { get; private set; }


		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		/// <value>The items.</value>
		public override BulkObservableCollection<TListeItemViewModel> Items
		{
			// Returns null before SetupMain has run or after Teardown has cleared ListeViewModel,
			// and the setter does nothing in that state.
			get { return (this.ListeViewModel != null ? this.ListeViewModel.ListeItems : null); }
			set
			{
				if (this.ListeViewModel != null && this.ListeViewModel.ListeItems != value)
				{
					this.ListeViewModel.ListeItems = value;
					this.RaisePropertyChanged(() => this.Items);
				}
			}
		}

		protected TListeViewModel ListeViewModel { get; set; }

		protected TDetailItemViewModel DetailViewModel { get; set; }



		/// <summary>
		/// Setups the main.
		/// </summary>
		/// <param name="token">The token.</param>
		/// <param name="listeModuleName">The liste module name.</param>
		/// <param name="detailModuleName">The detail module name.</param>
		protected internal void SetupMain(CancellationToken token, string listeModuleName, string detailModuleName)
		{
			if (!this.PropertiesOnly)
			{
				// The lines after this block read ListeViewModel and DetailViewModel, so they
				// depend on this UI call having assigned them.
				this.ServiceLocator.InvokeOnUi(() =>
				{
					this.ListeViewModel = SharedFunctions.SetupViewModel<TListeViewModel>("ListRegion", listeModuleName, this.ViewManager);
					this.DetailViewModel = SharedFunctions.SetupViewModel<TDetailItemViewModel>("DetailRegion", detailModuleName, this.ViewManager);

					this.ListeViewModel.SelectedItemChanged += this.ListeViewModel_SelectedItemChanged;
					this.DetailViewModel.PocoSaved += this.DetailViewModel_PocoSaved;
				});

				// Must run after both children exist, since it copies their template lists.
				this.SetupReportTemplates();

				this.ListeViewModel.ReportDataChanged = this.ReportDataChanged;
				this.DetailViewModel.ReportDataChanged = this.ReportDataChanged;
			}

			if (!this.PropertiesOnly)
			{
				// Index 0 is the first list template, or the first detail template if the list has
				// none; with no templates at all this indexer throws.
				this.ReportDataChanged.Raise(ReportTemplateTypeEventArgs.Create(this._ReportTemplateTypes[0])); //Init fuer Report
			}
		}


		protected override void Teardown()
		{
			base.Teardown();

			if (this.ListeViewModel != null)
			{
				this.ListeViewModel.SelectedItemChanged -= this.ListeViewModel_SelectedItemChanged;
				this.ListeViewModel = null;
			}
			if (this.DetailViewModel != null)
			{
				this.DetailViewModel.PocoSaved -= this.DetailViewModel_PocoSaved;
				// The detail's cache is cleared before the reference is dropped, as DatenLesen
				// also does before each reload.
				this.DetailViewModel.ClearCmcCache();
				this.DetailViewModel = null;
			}
		}


		protected override void DatenLesen(CancellationToken token, IEnumerable<IDocumentPropertyViewModel> changedItems)
		{
			if (this.PropertiesOnly)
				return;


			var stopwatch = new Stopwatch();
			stopwatch.Reset();
			stopwatch.Start();

			// A dirty detail that the user refuses to discard cancels the whole reload.
			if (this.DetailViewModelChangeAllowed() == false)
				return;

			// DetailViewModel.IsDirty nur hier auf false setzen
			this.DetailViewModel.IsDirty = false;

			this.DetailViewModel.ClearCmcCache();

			base.DatenLesen(token, changedItems);

			// Raised after the base reload so report previews pick up the new data.
			this.ReportDataChanged.Raise(ReportTemplateTypeEventArgs.Create(this._ReportTemplateTypes[0])); // Hinweis: Refresh oder Initialisierung für Report

			stopwatch.Stop();
		}


		#region Events

		private void DetailViewModel_PocoSaved(object sender, ItemChangedEventArgs<TPoco> e)
		{
			// Keeps the list row in step with the poco the detail has just saved.
			this.ListeViewModel.UpdateRow(e.Poco);
		}

		private void ListeViewModel_SelectedItemChanged(object sender, ItemChangedEventArgs<TPoco> e)
		{
			// If the user declines the switch, the detail keeps its current poco.
			if (DetailViewModelChangeAllowed())
			{
				DetailViewModel.Initialize(e.Poco);
			}
			// The dirty flag from the event is still applied even when the detail was not
			// reinitialized.
			if (e.IsDirtyPoco == true)
			{
				DetailViewModel.IsDirty = e.IsDirtyPoco;
			}
		}

		/// <summary>
		/// Returns true for a clean detail. For a savable detail, the user is asked to save: Yes
		/// saves and refreshes reports, and No still returns true without saving. An unsavable
		/// dirty detail returns true only when the user confirms discarding.
		/// </summary>
		private bool DetailViewModelChangeAllowed()
		{
			if (DetailViewModel.IsDirty == false)
			{
				return true;
			}

			if (DetailViewModel.CanSave)
			{
				if (this.ShowMessageBoxSafe("MsgBox_Save_TitleText", "MsgBox_Save_Text") == DialogResult.Yes)
				{
					this.DetailViewModel.ServiceLocator.InvokeOnUi(() => this.DetailViewModel.SavePoco());
					
					//Refresh oder Initialisierung für Report (Druckvorschau)
					this.ReportDataChanged.Raise(ReportTemplateTypeEventArgs.Create(this._ReportTemplateTypes[0]));
					// Uses the second template, so this path needs at least two templates in
					// total.
					this.ReportDataChanged.Raise(ReportTemplateTypeEventArgs.Create(this._ReportTemplateTypes[1]));
				}

				return true;
			}

			return (this.ShowMessageBoxSafe("MsgBox_Verwerfen_Title", "MsgBox_Verwerfen_Text") == DialogResult.Yes);
		}


		protected DialogResult ShowMessageBoxSafe(string title, string text)
		{
			// Title and text are resource keys resolved from DialogResources, and the dialog
			// result is passed back to the caller.
			return this.ServiceLocator.InvokeOnUi(() => SharedFunctions.ShowMessageBox(this.ServiceLocator, SharedFunctions.GetResourceString<DialogResources>(LocalizedResourceProvider, title), SharedFunctions.GetResourceString<DialogResources>(LocalizedResourceProvider, text), DialogButtonsKind.YesNo, DialogImageKind.Question));
		}


		#endregion Events


		#region ISupportsReporting Members

		private List<ReportTemplateType> _ReportTemplateTypes;


		public IEnumerable<ReportTemplateType> ReportTemplateTypes
		{
			get
			{
				return this._ReportTemplateTypes;
			}
		}


		public ReportData GetReportData(CancellationToken token, ReportTemplateType reportTemplateType)
		{
			// Asks the list to refresh its filtered items before the report data is built.
			this.ListeViewModel.UpdateFilteredItemsRequested.Raise();

			var returnValue = this.GetReportDataSource();

			ReportData reportData = null;
			// The template key is matched against the list first, then the detail; if neither
			// matches, only the base data source is returned.
			if (this.ListeViewModel.ReportTemplateTypes.Any(rt => rt.ReportTemplateKey == reportTemplateType.ReportTemplateKey))
			{
				reportData = this.ListeViewModel.GetReportData(token, reportTemplateType);
			}
			else if (this.DetailViewModel.ReportTemplateTypes.Any(rt => rt.ReportTemplateKey == reportTemplateType.ReportTemplateKey))
			{
				reportData = this.DetailViewModel.GetReportData(token, reportTemplateType);
			}

			if (reportData != null)
			{
				// Copies the child's data sources and parameters into the base result.
				reportData.DataSources.AllExecute(rp => returnValue.DataSources.Add(rp));
				reportData.Parameters.AllExecute(rp => returnValue.Parameters.Add(rp));
			}

			return returnValue;
		}


		#endregion ISupportsReporting Members

		protected override void StreamingUpdateAction(object userState, BackgroundDispatcherServiceTask task, IEnumerable<TPoco> pocos)
		{
			base.StreamingUpdateAction(userState, task, pocos);

			if(this.Cmc != null)
			{
				this.Cmc.CmcPocos.AddRange(pocos);
			}

			// When nothing is selected yet, each streamed batch tries to select an item, so the
			// detail gets content during loading.
			if (this.ListeViewModel.SelectedItem == null)
			{
				this.ListeViewModel.SetSelectedItem(task.Token);
			}
		}

		protected override Tuple<int, int> GetPrintItemsCount(ReportTemplateType reportTemplateType)
		{
			// First value is the filtered row count, second is the total row count.
			return Tuple.Create(this.ListeViewModel.FilteredChildren.Count, this.ListeViewModel.ListeItems.Count);
		}

		public EventContainer<ReportTemplateTypeEventArgs> ReportDataChanged { get; private set; }

		private void SetupReportTemplates()
		{
			// Built only once, so later SetupMain calls keep the first set of templates.
			if (this._ReportTemplateTypes == null)
			{
				this._ReportTemplateTypes = new List<ReportTemplateType>();
				this._ReportTemplateTypes.AddRange(this.ListeViewModel.ReportTemplateTypes);
				this._ReportTemplateTypes.AddRange(this.DetailViewModel.ReportTemplateTypes);
			}
		}

		protected internal void InitializeDocumentPropertyDefaultValues(string reportTemplateName)
		{
			base.InitializeDocumentPropertyDefaultValues();

			this.ServiceLocator.InvokeOnUi(() =>
			{
				// Sets the default for the "LetzteDruckvorlage" property to a container that names
				// the given template.
				this.UpdatePropertyValue<ReportingDocumentPropertiesViewModel>("LetzteDruckvorlage", (p =>
				{
					p.DefaultValue = new ReportingContainer();
					p.DefaultValue.ReportTemplateName = reportTemplateName;
				}));
			});
		}


		protected override TListeItemViewModel CreateViewModel(CancellationToken token, TPoco poco)
		{
			// List items are always created by the list view model, so each streamed poco becomes
			// its row type.
			return this.ListeViewModel.GetNewListeItem(poco, token);
		}

	}
}
