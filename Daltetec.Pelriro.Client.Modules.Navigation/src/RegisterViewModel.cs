/*
 * View model for one register node in the navigation tree. It adds a year flag and a set of
 * commands to RegisterViewModelBase, and bindings reach those commands through properties. Each
 * command is built on first access and then cached in its field. Most commands receive this view
 * model together with the inherited ViewManager and LocalizedResourceProvider, so they act on this
 * register. The navigation cache passed to the constructor is kept and handed to the filter-group
 * and archive-search commands. After the base class has loaded the document data,
 * InizializeDocumentProperties works out IsYear from the folder type and title, and IsYear then
 * decides whether renaming is allowed.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Client.Modules.Navigation;
using System.Threading;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Client.Modules.Navigation.Commands;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class RegisterViewModel : RegisterViewModelBase
    {
        #region Private Member

        /// <summary>
        /// Backing field for IsYear. It stays false until InizializeDocumentProperties computes it,
        /// and it keeps its last value if that run is cancelled.
        /// </summary>
        private bool _IsYear;

        private ICommand _CutCommand;
        private ICommand _CopyCommand;
        private ICommand _PasteCommand;
        private ICommand _ToggleCommand;
        private ICommand _AddDocumentCommand;
        private ICommand _AddRegisterCommand;
        private ICommand _DeleteCommand;
        private ICommand _ShowPropertiesCommand;
        private ICommand _CollapseCommand;
        private ICommand _RenameCommand;
        private ICommand _ApplyFilterGroupsCommand;
        private ICommand _PasteLinkCommand;
        private ICommand _SearchDocuwareArchiveCommand;

        private INavigationCmc _NavigationCmc;
        #endregion

        #region Public Properties

        public bool IsYear
        {
            get
            {
                return _IsYear;
            }
            set
            {
                // PropertyChanged is raised only on a real change, so assigning the same value
                // again during re-initialization does not notify bindings.
                if (_IsYear != value)
                {
                    _IsYear = value;
                    RaisePropertyChanged(() => IsYear);
                }
            }
        }


        #region commands


        public ICommand CutCommand
        {
            get
            {
                // Every command property below uses this lazy pattern: the first get builds the
                // command, and later gets return the same instance, so all bindings share one
                // command object.
                if (_CutCommand == null)
                {

                    _CutCommand = new CutDocumentCommand(this, this.ViewManager, this.LocalizedResourceProvider);
                }
                return _CutCommand;
            }
        }

        public ICommand CopyCommand
        {
            get
            {
                if (_CopyCommand == null)
                {

                    _CopyCommand = new CopyDocumentCommand(this, this.ViewManager, this.LocalizedResourceProvider);
                }
                return _CopyCommand;
            }
        }

        public ICommand PasteCommand
        {
            get
            {
                if (_PasteCommand == null)
                {
                    // The false argument marks this as a plain paste; PasteLinkCommand builds the
                    // same command type with true.
                    _PasteCommand = new PasteDocumentCommand(this, false, this.ViewManager, this.LocalizedResourceProvider);
                }
                return _PasteCommand;
            }
        }

        public ICommand ToggleCommand
        {
            get
            {
                if (_ToggleCommand == null)
                {
                    // Flips IsExpanded on each execution, so a single bound control can both open
                    // and close the node.
                    _ToggleCommand = new RelayCommand(this.ServiceLocator, o =>
                    {
                        this.IsExpanded = !this.IsExpanded;
                    });
                }
                return _ToggleCommand;
            }
        }

        public ICommand AddDocumentCommand
        {
            get
            {
                if (_AddDocumentCommand == null)
                {

                    _AddDocumentCommand = new AddDocumentCommand(this, this.ViewManager, this.LocalizedResourceProvider);
                }
                return _AddDocumentCommand;
            }
        }

        public ICommand AddRegisterCommand
        {
            get
            {
                if (_AddRegisterCommand == null)
                {

                    _AddRegisterCommand = new Pelriro.Client.Modules.Navigation.Commands.AddRegisterCommand(this, this.ViewManager, this.LocalizedResourceProvider);
                }
                return _AddRegisterCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                {
                    _DeleteCommand = new Pelriro.Client.Modules.Navigation.Commands.DeleteDocumentCommand(this, this.ViewManager, this.LocalizedResourceProvider);
                }
                return _DeleteCommand;
            }
        }

        public ICommand ShowPropertiesCommand
        {
            get
            {
                if (_ShowPropertiesCommand == null)
                {
                    _ShowPropertiesCommand = new RelayCommand(
                        this.ServiceLocator,
                        _ => { },
                        _ => { return false;});
                }

                return _ShowPropertiesCommand;
            }
        }

        public ICommand CollapseCommand
        {
            get
            {
                if (_CollapseCommand == null)
                {
                    _CollapseCommand = new CollapseCommand(this, this.ViewManager, this.LocalizedResourceProvider);
                }
                return _CollapseCommand;
            }
        }


         public ICommand RenameCommand
        {
            get
            {
                if (_RenameCommand == null)
                {
                    // Execution only sets IsInEditMode and changes no name itself.
                    _RenameCommand = new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(o =>
                    {
                        this.IsInEditMode = true;
                    },
                    _ =>
                    {
                        // Renaming is refused for year registers and for registers whose parent
                        // has no parent, i.e. entries at the top two levels. DocumentPoco must be
                        // set before CanExecute runs, or this throws.
                        return !(this.IsYear) && (this.DocumentPoco.Parent != null) && (this.DocumentPoco.Parent.Parent != null);
                    });
                }
                return _RenameCommand;
            }
        }

        public ICommand ApplyFilterGroupsCommand
        {
            get
            {
                if (_ApplyFilterGroupsCommand == null)
                {                    
                    // Unlike the other commands, this one also receives the navigation cache held
                    // in _NavigationCmc.
                    _ApplyFilterGroupsCommand = new Pelriro.Client.Modules.Navigation.Commands.ApplyFilterGroupCommand(this, this.ViewManager, this.LocalizedResourceProvider, this._NavigationCmc);
                }
                return _ApplyFilterGroupsCommand;
            }
        }

        #region PasteLink (for Dragging a Document to this Register and drop it)

        public ICommand PasteLinkCommand
        {
            get
            {
                if (_PasteLinkCommand == null)
                {
                    // Same command type as PasteCommand, but with true as the link flag.
                    _PasteLinkCommand = new PasteDocumentCommand(this, true, this.ViewManager, this.LocalizedResourceProvider);
                }
                return _PasteLinkCommand;
            }
        }

        #endregion

        #region SearchDocuwareArchiveCommand

         public ICommand SearchDocuwareArchiveCommand
        {
            get
            {
                if (_SearchDocuwareArchiveCommand == null)
                {
                    // The licensing service is resolved from the service locator only once, on the
                    // first read of this property. It is passed in together with the navigation
                    // cache.
                    _SearchDocuwareArchiveCommand = new SearchDocuwareArchiveCommand(
                        this, ViewManager, LocalizedResourceProvider, ServiceLocator.GetInstance<Daltetec.Framework.Shared.Core.BasicServices.ILicensingCmc>(), _NavigationCmc);
                }

                return _SearchDocuwareArchiveCommand;
            }
        }

        #endregion




        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the navigation cache for the commands created later. The base class receives the
        /// service locator, which ToggleCommand, ShowPropertiesCommand and the archive search use.
        /// </summary>
        public RegisterViewModel(IServiceLocator serviceLocator, INavigationCmc navCmc) : base(serviceLocator)
        {
            this._NavigationCmc = navCmc;
        }
        #endregion

        #region Methods
        public override void InizializeDocumentProperties(CancellationToken token, IDocument document, NavigationContainerViewModelBase navigationItemContainerViewModel)
        {
            // Base initialization runs first, and only afterwards does the year check below read
            // DocumentPoco and Title.
            base.InizializeDocumentProperties(token, document, navigationItemContainerViewModel);

            // A cancelled token skips the year check and leaves IsYear unchanged.
            if (!token.IsCancellationRequested)
            {
                // Determine if this register is in fact a year
                int year;

                // Because && binds tighter than ||, this reads: the type is Year, and either the
                // title parses as an integer or the title is exactly "Jahresunabhängig" and has a
                // parent. With type Year, the title "2019" gives true, and "Jahresunabhängig"
                // gives true under a parent but false without one. The title "Archiv" gives false,
                // and any other type gives false.
                IsYear = (this.DocumentPoco.FolderStructureType == FolderStructureType.Year
                    && (int.TryParse(this.Title, out year) || (this.Title == "Jahresunabhängig") && this.DocumentPoco.Parent != null));
            }
        }

        internal void SetPoco(IDocument poco)
        {
            // Direct cast, so an IDocument that is not a DocumentPoco throws InvalidCastException
            // here.
            this.DocumentPoco = (DocumentPoco)poco;
        }

        protected override void SetDefaultIconKeys()
        {
            // Binds the Icon property to the "Folder" key in the named resource set, so registers
            // of this type show that icon by default.
            this.LocalizedPropertyContainer.SetResourceKeys(() => Icon, "Folder", "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources");
        }

        #endregion
    }
}
