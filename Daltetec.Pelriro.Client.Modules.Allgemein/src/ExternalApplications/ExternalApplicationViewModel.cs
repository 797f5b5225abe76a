/*
 * Edits one external application entry. Initialize stores an IExternalApplication and copies its
 * title, arguments, executable, validity, original flag, program key and group into
 * change-notifying properties; InternalSave writes the four editable ones back and passes the
 * object to IExternalApplicationsCmc. Saving is allowed only for non-original entries with both an
 * executable and a title. ChooseFileCommand opens a file dialog to pick the executable, and the
 * icon follows the original flag and Validity, refreshed on every Validity change. Initialize must
 * run before anything else, since saving, the icon and DataObject all read the stored object.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using System.Linq;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.ExternalApplications
{
    public class ExternalApplicationViewModel : TitledViewModelBase
    {
        #region Fields
        /// <summary>
        /// Wrapped entry; edits stay in the properties until GetValues copies them back during
        /// save.
        /// </summary>
        private IExternalApplication _ExtApp;

        private CompanyType _CompanyType;
        private string _Arguments;
        private string _Executable;
        private ExternalApplicationValidity _Validity;
        private bool _IsOriginal;
        private int _ProgKey;
		private int _Gruppe;

        private ICommand _ChooseFileCommand;

        #endregion

        #region CTOR

        public ExternalApplicationViewModel(IServiceLocator serviceLocator) : base(serviceLocator)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the ViewModel, must be called before using
        /// </summary>
        /// <param name="extApp">ExternalApplication to display</param>
        public void Initialize(IExternalApplication extApp)
        {
            _ExtApp = extApp;
            SetValues();
        }

		#endregion

		#region Properties

		public CompanyType CompanyType
        {
            get
            {
                // A default value means "not loaded", so it is read from the current company on
                // demand; storing the default through the setter makes the next read reload it,
                // and that load raises no change notification.
                if (_CompanyType == default(CompanyType))
                {
                    var navigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
                    _CompanyType = navigationCmc.CurrentCompany.CompanyType;
                }
                return _CompanyType;
            }
            set
            {
                if (_CompanyType == value)
                {
                    return;
                }

                _CompanyType = value;
                RaisePropertyChanged(() => CompanyType);
            }
        }

        public string Arguments
        {
            get { return _Arguments; }
            set
            {
                if (_Arguments == value)
                {
                    return;
                }

                _Arguments = value;
                RaisePropertyChanged(() => Arguments);
            }
        }

        public string Executable
        {
            get { return _Executable; }
            set
            {
                if (_Executable == value)
                {
                    return;
                }

                _Executable = value;
                RaisePropertyChanged(() => Executable);
            }
        }

        public ExternalApplicationValidity Validity
        {
            get { return _Validity; }
            set
            {
                if (_Validity == value)
                {
                    return;
                }

                _Validity = value;
                RaisePropertyChanged(() => Validity);

                // The icon depends on Validity, so it is recomputed after each change. SetIcon
                // reads the wrapped object, so Initialize must have run before this setter is
                // used.
                SetIcon();
            }
        }

        public bool IsOriginal
        {
            get { return _IsOriginal; }
            // Read-only from outside; it is loaded from the wrapped object and never written back
            // by GetValues. The same holds for ProgKey and Gruppe.
            private set
            {
                if (_IsOriginal == value)
                {
                    return;
                }

                _IsOriginal = value;
                RaisePropertyChanged(() => IsOriginal);
            }
        }

        public int ProgKey
        {
            get { return _ProgKey; }
            private set
            {
                if (_ProgKey == value)
                {
                    return;
                }

                _ProgKey = value;
                RaisePropertyChanged(() => ProgKey);
            }
        }

		public int Gruppe
		{
			get { return _Gruppe; }
			private set
			{
				if (_Gruppe == value)
				{
					return;
				}

				_Gruppe = value;
				RaisePropertyChanged(() => Gruppe);
			}
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Exposes the wrapped object to this assembly, with any unsaved edits not yet copied in.
		/// </summary>
		internal IExternalApplication DataObject
        {
            get { return _ExtApp; }
        }
		#endregion


		#region Methods

		protected override bool InternalCanSave(object parameter)
        {
            // Example: a non-original entry with executable "tool.exe" but an empty title cannot
            // be saved.
            return !IsOriginal && !Executable.IsNullOrEmpty() && !Title.IsNullOrEmpty();
        }

        protected override void InternalSave(object parameter)
        {
            // Copies title, arguments, executable and validity into the object first, so the cache
            // writes the edited values.
            GetValues();
            ServiceLocator.GetInstance<IExternalApplicationsCmc>().WriteExternalApplication(_ExtApp);
        }


        #endregion

        #region Commands

        public ICommand ChooseFileCommand
        {
            // Created once on first access and always executable.
            get { return _ChooseFileCommand ?? (_ChooseFileCommand = new RelayCommand(ServiceLocator, ignore => ChooseExecutableFile(), ignore => true)); }
        }

        private void ChooseExecutableFile()
        {
            IFileSystemBrowserViewModel dialogViewModel = null;

            // The callback configures the dialog: localized title, a programs filter (*.exe) and
            // an all-files filter, open-file mode and single selection. The dialog view model is
            // captured so its selection can be read after the dialog closes.
            var result = ViewManager.ActivateViewAsDialog("OpenSaveFileSystem", DialogButtonsKind.OKCancel, null, (view, viewModel) =>
            {
                dialogViewModel = viewModel as IFileSystemBrowserViewModel;
                if (dialogViewModel != null)
                {
                    dialogViewModel.Title = LocalizedResourceProvider.GetString("EditView_OpenFileDialogTitle", "Daltetec.Pelriro.Client.Modules.Allgemein.ExternalApplications.ExternalApplicationsResource");
                    dialogViewModel.Filters.Add(new FilterType {Description = LocalizedResourceProvider.GetString("EditView_OpenFileDialogFilterPrograms", "Daltetec.Pelriro.Client.Modules.Allgemein.ExternalApplications.ExternalApplicationsResource"), Extension = "*.exe"});
                    dialogViewModel.Filters.Add(new FilterType { Description = LocalizedResourceProvider.GetString("EditView_OpenFileDialogFilterAllFiles", "Daltetec.Pelriro.Client.Modules.Allgemein.ExternalApplications.ExternalApplicationsResource"), Extension = "*.*" });
                    dialogViewModel.DialogType = DialogType.OpenFile;
                    dialogViewModel.MultiSelect = false;
                }
            });

            if (result == DialogResult.Ok)
            {
                // Takes the first selected item; an empty path leaves Executable unchanged.
                var exe = dialogViewModel.SelectedItems.FirstOrDefault().FullName;
                if (!exe.IsNullOrEmpty())
                {
                    Executable = exe;
                }
            }
		}

        private void SetValues()
        {
            Title = _ExtApp.Title;
            Arguments = _ExtApp.Arguments;
            Executable = _ExtApp.Executable;
            // The Validity setter calls SetIcon only when the value changes, so the explicit
            // SetIcon below covers the unchanged case.
            Validity = _ExtApp.Validity;
            IsOriginal = _ExtApp.IsOriginal;
            ProgKey = _ExtApp.ProgKey;
            Gruppe = _ExtApp.Gruppe;
            SetIcon();
        }

        private void GetValues()
        {
            _ExtApp.Title = Title;
            _ExtApp.Arguments = Arguments;
            _ExtApp.Executable = Executable;
            _ExtApp.Validity = Validity;
        }

        private void SetIcon()
        {
            // Original entries always show the "Sperren_Icon" regardless of Validity.
            if (_ExtApp.IsOriginal)
            {
                LocalizedPropertyContainer.SetResourceKeys(() => Icon, "Sperren_Icon", "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources");
                return;
            }
            switch (Validity)
            {
                case ExternalApplicationValidity.CurrentUser:
                    LocalizedPropertyContainer.SetResourceKeys(() => Icon, "MandantenGruppe_Icon", "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources");
                    break;
                // AllUsersButASP and AllUsers share the team icon; any other Validity value leaves
                // the previous icon keys in place.
                case ExternalApplicationValidity.AllUsersButASP:
                    LocalizedPropertyContainer.SetResourceKeys(() => Icon, "Mandantengruppe_Team_Icon", "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources");
                    break;
                case ExternalApplicationValidity.AllUsers:
                    LocalizedPropertyContainer.SetResourceKeys(() => Icon, "Mandantengruppe_Team_Icon", "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources");
                    break;
            }
        }
        #endregion
    }
}
