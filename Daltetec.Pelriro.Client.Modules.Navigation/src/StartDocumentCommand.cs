/*
 * Starts a document's business application when the navigation command runs. ExecuteImpl first
 * refuses, with a warning box, any template listed in _ObsoleteDocumentTemplateKeys and any
 * released document whose properties are missing. For legacy modules it then checks the process
 * GUI resource count against a limit that is computed once from the registry, and it checks access
 * permissions. When every check passes, it closes an open properties view, switches off container
 * focus handling and asks the view manager to activate the view in "DocumentRegion", with
 * BuildUpBusinessApplication as the setup callback. After activation it updates the running icons,
 * subscribes to document-closed events so the icons can be reset, and registers the application
 * with the navigation cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Presentation.Events;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Pelriro.Sys.Win32;
using Microsoft.Win32;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
	/// <summary>
	/// Klasse zum Starten aller Applikationen.
	/// </summary>
    public class StartDocumentCommand : CommandBase<DocumentViewModel>
    {
        /// <summary>
        /// Navigation cache. It is used to find running applications and view models, to read the
        /// current company and to push updates for released documents.
        /// </summary>
        private INavigationCmc _NavigationCmc;

        /// <summary>
        /// Der Standartwert einer Guid funktioniert in diesem Fall nicht, da die Vergleichsmethodik
        /// auf den Wertinhalt setzt.
        /// </summary>
        private System.Guid _DefaultGuid = System.Guid.NewGuid();

        /// <summary>
        /// Access Control Cmc
        /// </summary>
        private IAccessControlCmc _AccessControlCmc;

        /// <summary>
        /// ExceptionManager
        /// </summary>
        private IExceptionManager _ExceptionManager;

        /// <summary>
        /// ViewManager
        /// </summary>
        private IViewManager _ViewManager;

        /// <summary>
        /// Shared by all instances. The value -1 means the limit has not been computed yet, so the
        /// first legacy start reads it from the registry and later starts reuse that result.
        /// </summary>
        private static int _MaxGdiObjectsCount = -1;

        /// <summary>
        /// Key1 = ApplicationId, 
        /// Key2 = DocumentTemplateKey
        /// </summary>
	    private static List<Tuple<Guid, int>> _ObsoleteDocumentTemplateKeys = new List<Tuple<Guid, int>>()
	        {
	            new Tuple<Guid, int>(6697.ToGuid(), 669701),
	            new Tuple<Guid, int>(6697.ToGuid(), 669702),
	            new Tuple<Guid, int>(6697.ToGuid(), 669703),
	            new Tuple<Guid, int>(6897.ToGuid(), 689711),
	            new Tuple<Guid, int>(6897.ToGuid(), 689712),
	            new Tuple<Guid, int>(6897.ToGuid(), 689713),
	            new Tuple<Guid, int>(6897.ToGuid(), 689714),
	            new Tuple<Guid, int>(6998.ToGuid(), 699801),
	            new Tuple<Guid, int>(8001.ToGuid(), 800103),
	            new Tuple<Guid, int>(8001.ToGuid(), 800106),
	            new Tuple<Guid, int>(6002.ToGuid(), 600221),

//Produktiv 29.02.2016            
                 new Tuple<Guid, int>(6897.ToGuid(), 689720),
                 new Tuple<Guid, int>(6897.ToGuid(), 689721),
    
                 new Tuple<Guid, int>(6897.ToGuid(), 689717),
                 new Tuple<Guid, int>(6897.ToGuid(), 689718),
    
                 new Tuple<Guid, int>(6998.ToGuid(), 699871),
                 new Tuple<Guid, int>(6998.ToGuid(), 699872),
    
                 new Tuple<Guid, int>(6002.ToGuid(), 600282),
                 new Tuple<Guid, int>(6002.ToGuid(), 600283),
    
                 new Tuple<Guid, int>(4631.ToGuid(), 463101),
                 new Tuple<Guid, int>(6002.ToGuid(), 600285),
	        };


        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="viewModel">ViewModel.</param>
        /// <param name="viewManager">Instanz auf den ViewManager.</param>
        /// <param name="localizedResourceProvider"></param>
		public StartDocumentCommand( DocumentViewModel viewModel, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider )
			: base( viewModel, viewManager, localizedResourceProvider )
		{
            // All four services are resolved once from the service locator. ExecuteImpl still
            // resolves IViewManager again on each run and passes that instance down.
            _AccessControlCmc = ServiceLocator.GetInstance<IAccessControlCmc>(); 
            _ExceptionManager = ServiceLocator.GetInstance<IExceptionManager>();
            _NavigationCmc = ServiceLocator.GetInstance<INavigationCmc>();
            _ViewManager = ServiceLocator.GetInstance<IViewManager>();
		}

	    /// <summary>
        /// Gibt an, ob das Kommando ausgeführt werden kann.
        /// </summary>
        /// <param name="parameter">Parameter bei der Command-Implementierung.</param>
        /// <returns>true, wenn die Applikation gestartet werden kann, sonst false.</returns>
        public override bool CanExecuteImpl(object parameter)
        {
            // The command is always enabled. Every refusal happens inside ExecuteImpl: obsolete
            // template, released document without properties, GUI resource limit, or missing
            // permission.
            return true;
        }


        /// <summary>
        /// Applikation starten.
        /// </summary>
        /// <param name="parameter">Parameter bei der Command-Implementierung.</param>
        public override void ExecuteImpl(object parameter)
        {
            #region Call standard source

            // Locks on the command instance so that two executions of this same command do not run
            // their checks and view activation at the same time. Separate command instances are
            // not serialized against each other.
            lock (this)
            {
                var viewManager = ServiceLocator.GetInstance<IViewManager>();

//На время - запрет старта устаревших документов
               if(IsDocumentTemplateObsolete(ViewModel.DocumentPoco))
               {
                   // The template counts as obsolete when both its ApplicationId and its
                   // DocumentTemplateKey match one pair in the list. The dialog text is formatted
                   // with the document name, and the method returns without starting anything.
                   var localizedProvider = ServiceLocator.GetInstance<ILocalizedResourceProvider>();
                    var message = localizedProvider.GetString("ObsoleteDocumentDialog_Text", typeof(NavigationResourceStrings).FullName);
                    message = string.Format(message, ViewModel.DocumentPoco.DocumentName);
                    var title = localizedProvider.GetString("ObsoleteDocumentDialog_Title", typeof(NavigationResourceStrings).FullName);
                    viewManager.ShowMessageBox(message,
                                                title,
                                                DialogButtonsKind.Ok,
                                                DialogImageKind.Warning);
                    return;
               }

                //RBE-2345
               if (ViewModel.DocumentPoco.ReleaseType == ReleaseType.Released &&
                   !ViewModel.DocumentPoco.ReleasedDocumentHasProperties())
               {
                    // A released document without properties cannot be started. This message is
                    // formatted with the owner name of the released document instead of the
                    // document name.
                    var localizedProvider = ServiceLocator.GetInstance<ILocalizedResourceProvider>();
                    var message = localizedProvider.GetString("DialogText_ReleasedDocumentNotStartable", typeof (NavigationResourceStrings).FullName);
                    message = string.Format(message, ViewModel.DocumentPoco.OwnerUserNameOfReleasedDoc);
                    var title = localizedProvider.GetString("DialogTitle_ReleasedDocumentNotStartable", typeof(NavigationResourceStrings).FullName);
                    viewManager.ShowMessageBox(message,
                                                title,
                                                DialogButtonsKind.Ok,
                                                DialogImageKind.Warning);
                   return;
               }

               // This log entry is written only once both refusal checks have passed.
               this.ServiceLocator.WriteLog(TraceEventType.Verbose, "Starte Dokument {0}", this.ViewModel.Title);

                // The && short-circuits, so the permission check runs only after the GUI resource
                // check passes. A user over the limit therefore sees only the GUI resource
                // message.
                if (CheckGdiObjects() && CheckPermission(ViewModel.DocumentPoco))
                {
                    // Runs before activation so that a document currently in the DisplayProperties
                    // state is taken out of it first.
                    ClosePropertiesView( viewManager );

                        try
                        {
                            // Focus handling of the navigation container is off while the
                            // application starts. The finally block turns it back on even if
                            // StartDocumentImpl throws. When there is no container, nothing is
                            // toggled.
                            if (ViewModel.NavigationItemContainerViewModel != null)
                            {
                                ViewModel.NavigationItemContainerViewModel.IsFocusHandlingDisabled = true;
                            }
                            StartDocumentImpl(viewManager);
                        }
                        finally
                        {
                            if (ViewModel.NavigationItemContainerViewModel != null)
                            {
                                ViewModel.NavigationItemContainerViewModel.IsFocusHandlingDisabled = false;
                            }
                        }
                }
            }
            #endregion
        }

        [Obsolete]
        private bool CheckGdiObjects()
        {
            // Only templates whose module name is one of the two legacy service interfaces are
            // subject to the GUI resource limit. Every other module passes at once.
            if (!ViewModel.DocumentPoco.DocumentTemplate.ModuleName.EqualsAny("Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB",
                                                                              "Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyTampa"))
                return true;
            return VerifyGdiObjectCount();
        }

        /// <summary>
        /// Überprüft, ob die Anzahl der GDI-Objekte zulässig ist.
        /// GDI-Objekte sind VB-Ecxel, Word und Command-Objekte.
        /// </summary>
        /// <returns>True, wenn weitere GDI-Objekte erzeugt werden können. Ansonsten false.</returns>
        [Obsolete]
        protected bool VerifyGdiObjectCount()
        {
            // Reads this process's count from the Win32 GetGuiResources wrapper. The value is
            // widened through ulong to long, so comparing it with the int limit cannot overflow.
            uint var = User32.GetGuiResources(Process.GetCurrentProcess().Handle, 0);

            // Lazy one-time initialisation. There is no locking, so two instances starting
            // together could both compute the same value.
            if (_MaxGdiObjectsCount == -1)
            {
                SetMaxGdiObjectsCount();
            }

            // The start is refused only when the count is strictly above the limit. With the
            // default quota "10000" the limit is 8750: a count of 8750 passes, while 8751 shows
            // the information box and returns false.
            bool result = (((long)(ulong)var) > _MaxGdiObjectsCount);
            if (result)
            {
                var title = ServiceLocator.GetInstance<ILocalizedResourceProvider>().GetString("DialogTitle_MaxGdiObjectsReached",
                                typeof(NavigationResourceStrings).FullName);
                var text = ServiceLocator.GetInstance<ILocalizedResourceProvider>().GetString("DialogText_MaxGdiObjectsReached",
                                typeof(NavigationResourceStrings).FullName);

                ServiceLocator.GetInstance<IViewManager>().ShowMessageBox(text, title, DialogButtonsKind.Ok, DialogImageKind.Information);
            }

            return (!result);      
        }

        /// <summary>
        /// Ermittelt die max. Anzahl von GDI-Objekten.
        /// </summary>
        [Obsolete]
        private void SetMaxGdiObjectsCount()
        {
            // A missing subkey or value comes back as the string "10000".
            var regValuestr = GetLocalMachineSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Windows", "GDIProcessHandleQuota");

            // Maximale Anzahl der GDI von UserObjektsHandle abziehen.
            Int32 regValue = 0;

            // If parsing fails, TryParse leaves regValue at 0. That lands in the below-1250 branch
            // and sets the limit to 0, so any positive count then blocks legacy starts.
            Int32.TryParse(regValuestr, out regValue);

            // Worked values: 20000 gives the fixed cap of 15134. 16384 takes the else branch and
            // gives 16384 - 1250 = 15134, so the two branches meet. 10000 gives 8750, and 1000
            // gives 0.
            if (regValue > 16384)
            {
                _MaxGdiObjectsCount = 15134;
            }
            else
            {
                if (regValue < (1250))
                {
                    _MaxGdiObjectsCount = 0;
                }
                else
                {
                    _MaxGdiObjectsCount = (regValue - 1250);
                }
            }
        }

        /// <summary>
        /// Liest einen Wert aus der Registry, Pfad <code>Registry.LocalMachine</code>.
        /// </summary>
        /// <param name="registryPath">Registrypfad</param>
        /// <param name="key">Schlüssel</param>
        /// <returns>Der Wert des Schlüssels. Sollte der Schlüssel nicht existieren, wird ein Defaultwert geliefert.</returns>
        [Obsolete]
        private string GetLocalMachineSubKey(string registryPath, string key)
        {
            // Specifies the exact name of the subkey to open.
            // Read-only access would be sufficient for reading.
            using ( Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( registryPath ) )
            {
                // A missing subkey yields the same default as a missing value.
                // SetMaxGdiObjectsCount turns that default into a limit of 8750.
                if ( regKey == null )
                {
                    return "10000";
                }

                var regValue = regKey.GetValue( key );
                if ( regValue == null )
                {
                    return "10000";
                }

                // Any registry value type is turned into text with ToString. A non-numeric result
                // is left for the caller's TryParse to reject.
                return regValue.ToString();
            }
        }


        /// <summary>
        /// Implementation zum Starten der Applikation.
        /// </summary>
        /// <param name="viewManager">Instanz auf den ViewManager.</param>
        private void StartDocumentImpl( IViewManager viewManager )
		{
		    // The view key defaults to the document id. If an application for this document or a
		    // linked one is already running, that application's folder-structure id is used
		    // instead, so activation targets the running application's key.
		    var id = ViewModel.IdDocument;
            var startedBusinessApp = GetStartedBusinessApp();
		    if (startedBusinessApp != null)
		    {
		        id = startedBusinessApp.DocumentPoco.IdFolderStructure;
		    }

            //czy dziala jako admin
            var isAsAdmin = ViewModel.DocumentPoco.ReleaseType == ReleaseType.ReleaseRequest && !ViewModel.DocumentPoco.ReleasedDocumentHasProperties();

			// BuildUpBusinessApplication is handed to the view manager as the setup callback. A
			// null view means nothing was activated, and the icons, event subscription and admin
			// update are all skipped.
			IView view = viewManager.ActivateView( "DocumentRegion", ViewModel.ModuleName, id, BuildUpBusinessApplication );

			if ( view != null )
			{
				// Subscribes on each successful start. OnStartedAppClosed removes the subscription
				// only when the closed document is this one or a linked one.
				ServiceLocator.GetInstance<DocumentClosedEvent>( ).Subscribe( OnStartedAppClosed );

				// The DataContext is read through the ViewBase2 and FrameworkElement casts. The
				// final as cast leaves appViewModel null when the context is not a business
				// application view model.
				IBusinessApplicationViewModel appViewModel = ((FrameworkElement)(view as ViewBase2)).DataContext as IBusinessApplicationViewModel;
                
				if ( appViewModel != null )
				{

                    // For the two released-document folder types, every view model showing this
                    // document or a linked one gets the running icon. Otherwise only this
                    // command's view model does.
                    if(ViewModel.DocumentPoco.FolderStructureType.EqualsAny(FolderStructureType.ReleasedDocAgent, FolderStructureType.ReleasedDocTCP))
                    {
                       DoActionIfDocumentIdFound( (dvm) => dvm.SetIcon( true ) );
                    }
                    else
                    {
                        ViewModel.SetIcon(true);
                    }

					// Legacy applications are told their view is ready. This command's view model
					// then has SetIcon called with null, after the earlier SetIcon(true).
					ILegacyBusinessApplicationViewModel legacyViewModel = appViewModel as ILegacyBusinessApplicationViewModel;
					
					if ( legacyViewModel != null )
					{
						legacyViewModel.ViewReady();

                        ViewModel.SetIcon(null);
					}

                    //als Admin
                    if (isAsAdmin)
                    {
                        // Runs only for a release request without released properties; isAsAdmin
                        // was evaluated before activation. The cache receives a clone of the
                        // document, not the view model's instance.
                        _NavigationCmc.UpdateReleasedDocuments(ViewModel.DocumentPoco.Clone((DocumentPoco)null));
                    }
				}

                this.ServiceLocator.WriteLog(TraceEventType.Verbose, "Dokument {0} gestartet", this.ViewModel.Title);
			}
		}
        
        /// <summary>
        /// Looks for a running business application whose document is this document or one linked
        /// to it. StartDocumentImpl treats a null result as meaning none is running.
        /// </summary>
        private IBusinessApplicationViewModel GetStartedBusinessApp()
        {
            return _NavigationCmc.FindStartedBusinessApplication((d) => ViewModel.DocumentPoco.IsCurrentOrLinkedDocument((DocumentPoco)d));
        }

        private void DoActionIfDocumentIdFound( Action<DocumentViewModel> action )
        {
            // A null result is tolerated. Entries that are not DocumentViewModel are skipped, so
            // the action only ever receives document view models.
            var startedVM = _NavigationCmc.FindAllViewModels((d) => ViewModel.DocumentPoco.IsCurrentOrLinkedDocument((DocumentPoco)d));
            if(startedVM != null)
            {
               foreach (var vm in startedVM) 
               {
                   if(vm is DocumentViewModel)
                    action( vm as DocumentViewModel );
               }
            }
        }

        /// <summary>
        /// Called for every closed document. Only a match with this document or a linked one
        /// unsubscribes and resets the icons to false, so closing an unrelated document leaves the
        /// subscription in place.
        /// </summary>
        private void OnStartedAppClosed(CompanyDocumentPair cdp)
        {
            if (ViewModel.DocumentPoco.IsCurrentOrLinkedDocument((DocumentPoco)cdp.Document))
            {
                ServiceLocator.GetInstance<DocumentClosedEvent>().Unsubscribe(OnStartedAppClosed);

                DoActionIfDocumentIdFound((dvm) => dvm.SetIcon(false));
            }
        }

        private void ClosePropertiesView( IViewManager viewManager )
        {
            // Looks up the view state under this document's own id, not the running application's
            // key. Only the DisplayProperties state triggers closing.
            var viewState = ServiceLocator.GetInstance<IViewManager>().GetViewState( "DocumentRegion", ViewModel.ModuleName, ViewModel.IdDocument );

            if ( viewState == ViewState.DisplayProperties )
            {
                // ActivateViewDummy is given a setup callback that always returns true, which
                // yields the view and its model. The close action is resolved by the name
                // "ClosePropertiesViewAction" from the application's own service locator and is
                // invoked with that view model.
                IView view = viewManager.ActivateViewDummy( "DocumentRegion", ViewModel.ModuleName, ViewModel.IdDocument, ( v, vm ) => true );

                IBusinessApplicationViewModel appViewModel = view.ViewModel as IBusinessApplicationViewModel;

                if ( appViewModel != null )
                {
                    appViewModel.ServiceLocator.GetInstance<Action<IBusinessApplicationViewModel>>( "ClosePropertiesViewAction" ).Invoke( appViewModel );
                }
            }
        }

        /// <summary>
        /// Prueft, ob Application gestartet werden darf
        /// </summary>
        /// <param name="poco"></param>
        public bool CheckPermission(DocumentPoco poco)
        {
            // Documents that are not shown in the navigation skip every access check.
            if (poco.DocumentNotInNavigation)
                return true;

            // Wenn Zugriff auf Testmandant, Zugriff muss auf der Applikation möglich sein.
            var documentAccesResult = TranslateDocumentResult();

            // Da der Customer noch kein Folder ist, dürfte man den Kunden nicht öffnen können
            if (poco.IdDocumentInfo == System.Guid.Empty && documentAccesResult && poco.IdRegister.ToInteger() == 11)
            {
                // This customer permission check replaces the earlier result, so both checks must
                // pass. It runs only when the document info id is empty, application access was
                // already granted and the register converts to 11. The object checked is the
                // document's parent.
                documentAccesResult = _AccessControlCmc.IsAccessAllowed(principal: null, permissions: AccessControlPermissions.Customer, company: _NavigationCmc.CurrentCompany, accesscontrolled: poco.Parent, exceptionManager: _ExceptionManager);
            }
            // If the company id is empty, TranslateDocumentResult returns true without asking
            // access control.
            return documentAccesResult;
        }

        // Quelle: IVersusDbComponent.SetAcessAllowed( string customer /*Kundenname*/, ref AppKeyData app)
        private bool TranslateDocumentResult()
        {
                // Darf nur behandelt werden wenn es sich um Kunden handelt
            // damit in der Teststellung immer auf das Dokument zugriffen werden kann
                return ((CompanyPoco)_NavigationCmc.CurrentCompany).Id != System.Guid.Empty ?
                            _AccessControlCmc.IsAccessAllowed( ServiceLocator,principal: null, permissions: AccessControlPermissions.AccessToApplication, company: _NavigationCmc.CurrentCompany, documentType: ViewModel.DocumentPoco.DocumentTemplate, exceptionManager: _ExceptionManager ) : true;
            }

        private bool IsDocumentTemplateObsolete(DocumentPoco documentPoco)
        {
            // Linear search over the static list. Both parts of the tuple must match the document
            // template.
            return _ObsoleteDocumentTemplateKeys.Where(dtk => dtk.Item1 == documentPoco.DocumentTemplate.ApplicationId && dtk.Item2 == documentPoco.DocumentTemplate.DocumentTemplateKey).Count() > 0;
        }

        /// <summary>
        /// Setup callback for ActivateView. It returns false when CanOpen refuses or a legacy
        /// BuildUp is cancelled, and true otherwise, including for view models that are not
        /// business applications.
        /// </summary>
        private bool BuildUpBusinessApplication(IView view, IViewModel viewModel)
        {
            bool result = true;

            this.ServiceLocator.WriteLog(TraceEventType.Verbose, "{0}: Start BuildUpBusinessApplication", base.ViewModel.Title);

            // These window settings are applied to every view, before the view model type is
            // checked.
            view.IsModal = false;

            // SIZING: Normally here the sizing variables are set.
            // Imported sizing of legacy VW application:
            // Notice: Following values are the default values for all business applications - view.Width, view.Height, left, top
            view.ResizeMode = ResizeMode.CanResize;
            view.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            IBusinessApplicationViewModel businessApplicationViewModel = viewModel as IBusinessApplicationViewModel;
			// Before CanOpen and BuildUp run, the document is registered in the view model's own
			// container with an external lifetime policy.
			if ( businessApplicationViewModel != null )
			{
				// register the document information to the view-model
                viewModel.ServiceLocator.RegisterInstance(ViewModel.DocumentPoco, Daltetec.Framework.Shared.Core.SharedFunctions.ContainerExtensions.LifetimePolicy.External);

                // setup the business-application (Pointer to Frame, Pointer to BusinessApplicationClass,...)
                this.ServiceLocator.WriteLog(TraceEventType.Verbose, "{0}: vm.buildup", base.ViewModel.Title);

                if (!businessApplicationViewModel.CanOpen())
                {
                    result = false;
                }
                else
                {
                    // A legacy application is built synchronously and added to the list at once if
                    // BuildUp succeeds. Other applications are added later, when their view raises
                    // SetupDone.
                    var legacyBusinessApp = businessApplicationViewModel as ILegacyBusinessApplicationViewModel;
                    if (legacyBusinessApp != null)
                    {
                        if (legacyBusinessApp.BuildUp())
                        {
                            this.ServiceLocator.WriteLog(TraceEventType.Verbose, "{0}: vm.ende", base.ViewModel.Title);

                            // add the business-application to the business-application-list of the navigation
                            AddToBusinessApplicationList(view, businessApplicationViewModel);
                        }
                        else
                        {
                            this.ServiceLocator.WriteLog(TraceEventType.Verbose, "{0}: BuildUp wurde abgebrochen", base.ViewModel.Title);

                            result = false;
                        }
                    }
                    else
                    {
                        // The handler stays attached until SetupDone fires. The list registration
                        // for these views is deferred until then.
                        view.SetupDone += view_SetupDone;
                    }
                }
            }

            this.ServiceLocator.WriteLog(TraceEventType.Verbose, "{0}: Ende BuildUpBusinessApplication", base.ViewModel.Title);

            return result;
        }

        private void view_SetupDone(object sender, EventArgs e)
        {
            var view = sender as IView;
            // The handler detaches itself first, so each view is added only once even if SetupDone
            // is raised again.
            view.SetupDone -= view_SetupDone;
            AddToBusinessApplicationList(view, view.ViewModel as IBusinessApplicationViewModel);
        }

        private void AddToBusinessApplicationList(IView view, IBusinessApplicationViewModel businessApplicationViewModel)
        {
            // Resolved through the document view model's locator and cast to the concrete
            // NavigationCmc, which provides AddBusinessApplication. If the cast gives null, the
            // application is silently left unregistered.
            NavigationCmc cmc = ViewModel.ServiceLocator.GetInstance<INavigationCmc>() as NavigationCmc;
            if (cmc == null)
            {
                return;
            }

            this.ServiceLocator.WriteLog(TraceEventType.Verbose, "{0}: cmc.AddBusinessApplication start", base.ViewModel.Title);

            cmc.AddBusinessApplication(view, businessApplicationViewModel);

            this.ServiceLocator.WriteLog(TraceEventType.Verbose, "{0}: cmc.AddBusinessApplication end", base.ViewModel.Title);
        }
    }
}
