/*
 * Wraps one navigation document (DocumentPoco) for the navigation tree and exposes the commands
 * its context menu and toolbar bind to. Each command is built on first read and cached. Print,
 * print preview and close act on whichever business application is open for this document or a
 * document linked to it. These three are gated by _IsStarted, which InizializeDocumentProperties
 * works out and SetIcon can later overwrite. SetIcon also picks up to three overlay icons from the
 * document's folder structure and release state. IsReleased mirrors the release state through
 * SetCheckedStateOfContextMenuViewModel, which runs after SetPoco and after initialization.
 */
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Client.Modules.Navigation.Commands;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Threading;
using Daltetec.Pelriro.Client.Core.Infrastructure;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    public class DocumentViewModel : DocumentViewModelBase
    {
        #region fields
        private ICommand _CutCommand;
        private ICommand _CopyCommand;
        private ICommand _PasteCommand;
        private ICommand _OpenCommand;
        private ICommand _ShowPropertiesCommand;
        private ICommand _DeleteCommand;
        private ICommand _ReleaseDocumentCommand;
        private ICommand _RenameCommand;
        private ICommand _PrintCommand;
        private ICommand _PrintPreviewCommand;
        private ICommand _SendToCommand;
        private ICommand _SendToArchiveCommand;
        private ICommand _SendToPdfCommand;
        private ICommand _SendToEMailCommand;
        private ICommand _SendToAocDocsCommand;
        private ICommand _PasteLinkCommand;
        private ICommand _CloseDocumentCommand;
        private ICommand _SearchDocuwareArchiveCommand;
        private bool _IsReleased = false;   //Initialzustand ist absichtlich false; sonst wird ero geschickt
        /// <summary>
        /// True while a business application for this document or a linked one is open; it is the
        /// can-execute condition of PrintCommand, PrintPreviewCommand and CloseDocumentCommand.
        /// </summary>
        private bool _IsStarted = false;
        #endregion;

        /// <summary>
        /// The ?? assignment builds the command on first access and returns that same cached
        /// instance on every later read; the other command properties follow the same pattern.
        /// </summary>
        public ICommand CutCommand => _CutCommand ?? (_CutCommand = new CutDocumentCommand(this, ViewManager, LocalizedResourceProvider));
        public ICommand CopyCommand => _CopyCommand ?? (_CopyCommand = new CopyDocumentCommand(this, ViewManager, LocalizedResourceProvider));

        /// <summary>
        /// Same command type as PasteLinkCommand; the two differ only in the boolean passed here
        /// (false) versus there (true).
        /// </summary>
        public ICommand PasteCommand => _PasteCommand ?? (_PasteCommand = new PasteDocumentCommand(this, false, ViewManager, LocalizedResourceProvider));
        public override ICommand OpenCommand => _OpenCommand ?? (_OpenCommand = new StartDocumentCommand(this, ViewManager, LocalizedResourceProvider));
        public ICommand ShowPropertiesCommand => _ShowPropertiesCommand ?? (_ShowPropertiesCommand = new ShowPropertiesCommand(this, ViewManager, LocalizedResourceProvider));
        public ICommand DeleteCommand => _DeleteCommand ?? (_DeleteCommand = new Commands.DeleteDocumentCommand(this, ViewManager, LocalizedResourceProvider));
        public ICommand ReleaseDocumentCommand => _ReleaseDocumentCommand ?? (_ReleaseDocumentCommand = new ReleaseDocumentCommand(this, ViewManager, LocalizedResourceProvider));
        /// <summary>
        /// Only switches the item into edit mode; no can-execute delegate is given.
        /// </summary>
        public ICommand RenameCommand => _RenameCommand ?? (_RenameCommand = new DelegateCommand<Object>(o => { IsInEditMode = true; }));
        /// <summary>
        /// Looks up the open application for this or a linked document. A legacy application prints
        /// through its PrintDocumentCommand with PrintMode.Print. Any other application that
        /// derives from BusinessApplicationViewModelBase prints through its PrintCommand. If
        /// neither cast succeeds, nothing happens.
        /// </summary>
        public ICommand PrintCommand => _PrintCommand ?? (_PrintCommand = new DelegateCommand<object>(_ =>
                    {
                        var clientNavigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
                        var legacyVm = clientNavigationCmc.FindStartedBusinessApplication(d => DocumentPoco.IsCurrentOrLinkedDocument(d)) as ILegacyBusinessApplicationViewModel;
                        if (legacyVm != null)
                        {
                            // When the legacy application reports that it cannot print, the
                            // request is dropped without any message.
                            if (legacyVm.PrintDocumentCommand.CanExecute(PrintMode.Print))
                            {
                                legacyVm.PrintDocumentCommand.Execute(PrintMode.Print);
                            }
                        }
                        else
                        {
                            // Reached only when the started application is not legacy.
                            var vm = clientNavigationCmc.FindStartedBusinessApplication(d => DocumentPoco.IsCurrentOrLinkedDocument(d)) as BusinessApplicationViewModelBase;
                            vm?.PrintCommand.Execute(null);
                        }
                    }, _ => _IsStarted));

        /// <summary>
        /// Takes the same path as PrintCommand, but uses PrintMode.PrintPreview and the non-legacy
        /// PrintPreviewCommand.
        /// </summary>
        public ICommand PrintPreviewCommand => _PrintPreviewCommand ?? (_PrintPreviewCommand = new DelegateCommand<object>(_ =>
        {
            var clientNavigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
            var legacyVm = clientNavigationCmc.FindStartedBusinessApplication(d => DocumentPoco.IsCurrentOrLinkedDocument(d)) as ILegacyBusinessApplicationViewModel;
            if (legacyVm != null)
            {
                if (legacyVm.PrintDocumentCommand.CanExecute(PrintMode.PrintPreview))
                {
                    legacyVm.PrintDocumentCommand.Execute(PrintMode.PrintPreview);
                }
            }
            else
            {
                var vm = clientNavigationCmc.FindStartedBusinessApplication(d => DocumentPoco.IsCurrentOrLinkedDocument(d)) as BusinessApplicationViewModelBase;
                vm?.PrintPreviewCommand.Execute(null);
            }
        },
            _ => _IsStarted));
        /// <summary>
        /// Browsable(false) keeps this property out of property grids; the relay command's action
        /// is empty and it can always execute.
        /// </summary>
        [Browsable(false)]
        public ICommand SendToCommand => _SendToCommand ?? (_SendToCommand = new RelayCommand(ServiceLocator, _ => { }, _ => true));
        /// <summary>
        /// The four send-to commands share one command type and differ only in the PrintMode they
        /// pass; each also receives LicensingCmc.
        /// </summary>
        public ICommand SendToArchiveCommand => _SendToArchiveCommand ?? (_SendToArchiveCommand = new SendToCommand(this, PrintMode.Archive, ViewManager, this.LocalizedResourceProvider, LicensingCmc));
        public ICommand SendToPdfCommand => _SendToPdfCommand ?? (_SendToPdfCommand = new SendToCommand(this, PrintMode.Pdf, ViewManager, this.LocalizedResourceProvider, LicensingCmc));
        public ICommand SendToEMailCommand => _SendToEMailCommand ?? (_SendToEMailCommand = new SendToCommand(this, PrintMode.EMail, ViewManager, this.LocalizedResourceProvider, LicensingCmc));
        public ICommand SendToAocDocsCommand => _SendToAocDocsCommand ?? (_SendToAocDocsCommand = new SendToCommand(this, PrintMode.AocDocs, ViewManager, this.LocalizedResourceProvider, LicensingCmc));
        public ICommand PasteLinkCommand => _PasteLinkCommand ?? (_PasteLinkCommand = new PasteDocumentCommand(this, true,ViewManager, LocalizedResourceProvider));
        /// <summary>
        /// Finds the open application the same way printing does and asks IViewManager to close it.
        /// A fresh CancelableCommandParameter is passed and not read afterwards.
        /// </summary>
        public ICommand CloseDocumentCommand => _CloseDocumentCommand ?? (_CloseDocumentCommand = new DelegateCommand<object>(_ =>
                                               {
                                                   var cmc = ServiceLocator.GetInstance<INavigationCmc>();
                                                   // Linked documents count too, as in the start detection in
                                                   // InizializeDocumentProperties.
                                                   var vm = cmc.FindStartedBusinessApplication(d => DocumentPoco.IsCurrentOrLinkedDocument(d));

                                                   // Nothing is closed when no application is open for
                                                   // this or a linked document.
                                                   if (vm != null)
                                                   {
                                                       var param = new CancelableCommandParameter();
                                                       ServiceLocator.GetInstance<IViewManager>().CloseViewModel(vm, param);
                                                   }
                                               },
                                               _ => _IsStarted));
        
        /// <summary>
        /// INavigationCmc is resolved once, on the first read of this property, and handed to the
        /// command.
        /// </summary>
        public ICommand SearchDocuwareArchiveCommand => _SearchDocuwareArchiveCommand ?? 
            (_SearchDocuwareArchiveCommand = new SearchDocuwareArchiveCommand(this, 
                    ViewManager, this.LocalizedResourceProvider, this.LicensingCmc, 
                    this.ServiceLocator.GetInstance<INavigationCmc>()));

        #region public properties
        /// <summary>
        /// Raises PropertyChanged only on a real change, so repeated refreshes with the same
        /// release state stay silent.
        /// </summary>
        public bool IsReleased
        {
            get => _IsReleased;
            set
            {
                if (_IsReleased != value)
                {
                    _IsReleased = value;
                    RaisePropertyChanged(() => IsReleased);
                }
            }
        }

        /// <summary>
        /// Set once by the constructor and passed on to the send-to and archive search commands.
        /// </summary>
        public ILicensingCmc LicensingCmc { get; private set; }
        #endregion

        #region Constructor
        public DocumentViewModel(IServiceLocator serviceLocator, ILicensingCmc licensingCmc)
            : base(serviceLocator)
        {
            this.LicensingCmc = licensingCmc;
        }
        #endregion

        #region public methods
        /// <summary>
        /// A null argument leaves _IsStarted and OverlayIcon1 as they are, but overlays 2 and 3 are
        /// still refreshed from DocumentPoco. All icon keys are resolved against the template's
        /// ResxNameImage resource, so DocumentPoco and its DocumentTemplate must be set.
        /// </summary>
        public void SetIcon(bool? isStarted)
        {
            if (isStarted.HasValue)
            {
                _IsStarted = isStarted.Value;
                if (_IsStarted)
                {
                    LocalizedPropertyContainer.SetResourceKeys(() => OverlayIcon1, "Geoeffnet_Icon",
                        DocumentPoco.DocumentTemplate.ResxNameImage);
                }
                else
                {
                    LocalizedPropertyContainer.RemoveResourceKeys(() => OverlayIcon1);
                }
            }

            // Overlay 2 takes the first case that matches, in this order: template, released from
            // an external folder structure, linked, externally linked. For example, a Template
            // document that is also IsReleasedFromExternalFolderStructure shows only the template
            // icon.
            if (DocumentPoco.FolderStructureType == FolderStructureType.Template)
            {
                LocalizedPropertyContainer.SetResourceKeys(() => OverlayIcon2, "Vorlage_Icon",
                    DocumentPoco.DocumentTemplate.ResxNameImage);
            }
            else if (DocumentPoco.ReleaseType == ReleaseType.IsReleasedFromExternalFolderStructure)
            {
                LocalizedPropertyContainer.SetResourceKeys(() => OverlayIcon2, "AusFremderOrdnerstruktur_Icon",
                    DocumentPoco.DocumentTemplate.ResxNameImage);
            }
            else if (DocumentPoco.FolderStructureType == FolderStructureType.Linked)
            {
                LocalizedPropertyContainer.SetResourceKeys(() => OverlayIcon2, "Verknuepft_Icon",
                    DocumentPoco.DocumentTemplate.ResxNameImage);
            }
            else if (DocumentPoco.FolderStructureType == FolderStructureType.ExternallyLinked)
            {
                LocalizedPropertyContainer.SetResourceKeys(() => OverlayIcon2, "ExternVerknuepft_Icon",
                    DocumentPoco.DocumentTemplate.ResxNameImage);
            }
            else
            {
                LocalizedPropertyContainer.RemoveResourceKeys(() => OverlayIcon2);
            }

            // Overlay 3 appears only for ReleaseType.IsReleased; documents released from an
            // external folder structure get no overlay here.
            if (DocumentPoco.ReleaseType == ReleaseType.IsReleased)
            {
                LocalizedPropertyContainer.SetResourceKeys(() => OverlayIcon3, "Freigegeben_Icon",
                    DocumentPoco.DocumentTemplate.ResxNameImage);
            }
            else
            {
                LocalizedPropertyContainer.RemoveResourceKeys(() => OverlayIcon3);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for any IDocument that is not a DocumentPoco. Only
        /// IsReleased is refreshed here, so SetIcon has to be called separately to update the
        /// overlays.
        /// </summary>
        internal void SetPoco(IDocument poco)
        {
            DocumentPoco = (DocumentPoco)poco;
            SetCheckedStateOfContextMenuViewModel();
        }

        /// <summary>
        /// The base initialization runs first. The token is checked again after the base call and
        /// again before the icons are set, so a cancelled load leaves the release flag, start state
        /// and icons untouched from that point on.
        /// </summary>
        public override void InizializeDocumentProperties(CancellationToken token, IDocument document, NavigationContainerViewModelBase navigationItemContainerViewModel)
        {
            base.InizializeDocumentProperties(token, document, navigationItemContainerViewModel);
            if (!token.IsCancellationRequested)
            {
                SetCheckedStateOfContextMenuViewModel();

                var clientModelCachesInterfacesINavigationCmc = this.ServiceLocator.GetInstance<INavigationCmc>();
                // Linked documents count as started too, so a document whose linked copy is open
                // gets the opened overlay and enabled print and close commands.
                _IsStarted = clientModelCachesInterfacesINavigationCmc.FindStartedBusinessApplication(d => DocumentPoco.IsCurrentOrLinkedDocument(d)) != null;
                if (!token.IsCancellationRequested)
                {
                    SetIcon(_IsStarted);
                }
            }
        }

        /// <summary>
        /// IsReleased is true only for ReleaseType.IsReleased, and false for every other release
        /// type, including IsReleasedFromExternalFolderStructure.
        /// </summary>
        internal void SetCheckedStateOfContextMenuViewModel()
        {
            IsReleased = this.DocumentPoco.ReleaseType == ReleaseType.IsReleased;
        }
        #endregion
        protected override void SetDefaultIconKeys()
        {
            LocalizedPropertyContainer.SetResourceKeys(() => Icon, "Folder", "Daltetec.Pelriro.Client.Modules.Startup.PelriroResources");         //Fall trifft auch bei Ablagetiefe 1 zu; ist auch bei bereits geöffneten Ordnern so
        }
    }
}
