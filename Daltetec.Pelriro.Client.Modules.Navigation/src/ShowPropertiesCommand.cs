using System.Linq;
using System.Runtime.Versioning;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    using System;

    /// <summary>
    /// Opens a document's properties in one of three ways, chosen from the document's folder
    /// structure, release type and template module name.
    /// </summary>
    public class ShowPropertiesCommand : CommandBase<DocumentViewModel>
    {

        #region Overrides of CommandBase

        /// <summary>
        /// Checks whether the action can be executed.
        /// </summary>
        /// <param name="parameter">The parameter send to the
        /// command.</param>
        /// <returns>true: the action can be executed, false: the action cannot
        /// be executed.</returns>
        public override bool CanExecuteImpl(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="documentViewModel">Documentview model</param>
        /// <param name="viewManager">The view manaager.</param>
        /// <param name="localizedResourceProvider">The localized resource
        /// provider</param>
        public ShowPropertiesCommand(DocumentViewModel documentViewModel, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider)
            : base(documentViewModel, viewManager, localizedResourceProvider)
        {
        }


        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="parameter">The parameter</param>
        public override void ExecuteImpl(object parameter)
        {
            var viewManager = this.ServiceLocator.GetInstance<IViewManager>();

            // Links still in release work (FreigabeInWork) get the small link-properties dialog
            // instead of the document view.
            if (this.ViewModel.DocumentPoco.FolderStructureType == FolderStructureType.Link
                && this.ViewModel.DocumentPoco.ReleaseType == ReleaseType.FreigabeInWork)
            {
                ShowLinkPropertiesDialog(viewManager);
            }
            else
            {
                // Documents whose template module is the legacy VB service interface show their
                // own properties dialog.
                if (this.ViewModel.DocumentPoco.DocumentTemplate.ModuleName == "Daltetec.Pelriro.Shared.Core.ServiceInterface.LegacyVB")
                {
                    ShowLegacyVbPropertiesDialog(viewManager);
                }
                else
                {
                    ActivatePropertiesView(viewManager);
                }
            }
        }

        private void ActivatePropertiesView(IViewManager viewManager)
        {
            //====================================================
            // Case: PropertiesModule must be build as a
            // dependent view for the Document or as dialog
            //====================================================

            var oldPropertiesView = viewManager.GetViewState(
                "DocumentRegion",
                this.ViewModel.DocumentPoco.DocumentTemplate.ModuleName,
                ViewModel.IdDocument);

            // An existing view for this module and document id means the properties are already
            // open, so no second dummy view is created.
            if (oldPropertiesView == ViewState.Exists)
            {
                // Properties view exists -> nothing to do
                return;
            }

            // no properties view -> create a new one

            // first activating a dummy view and register the document 
            // poco is neccessary to open the associated
            // document viewmodel and view
            viewManager.ActivateViewDummy( // Create a dummy view
                "DocumentRegion", // Dummy View in DocumentRegion
                this.ViewModel.DocumentPoco.DocumentTemplate.ModuleName, // Use the default document
                this.ViewModel.IdDocument, // ... for current Document
                (dummyView, dummyViewModel) => // With callback method
                {
                    // register the document properties
                    dummyViewModel.ServiceLocator.RegisterInstance(
                        this.ViewModel
                            .DocumentPoco); 

                    var baViewModel = dummyViewModel as IBusinessApplicationViewModel;
                    // baViewModel is null when the dummy view model is not an
                    // IBusinessApplicationViewModel; then no properties view is created.
                    if (baViewModel != null && baViewModel.CanOpen())
                    {
                        if (dummyViewModel is IBusinessApplicationViewModel
                            && dummyViewModel is ISupportsContextualViews)
                        {
                            var v = (dummyViewModel as ISupportsContextualViews).CreateContextualViews().ToList();
                            (dummyViewModel as IBusinessApplicationViewModel).PropertiesOnly = true;

                            var isBuiltUp = true;
                            var legacyViewModel = dummyViewModel as ILegacyBusinessApplicationViewModel;
                            if (legacyViewModel != null)
                            {
                                isBuiltUp = legacyViewModel.BuildUp();
                            }

                            if (isBuiltUp)
                            {
                                // The properties view is the first contextual view whose name ends
                                // in "Properties" or equals "DokumenteigenschaftenModule"; if none
                                // matches, the callback returns false.
                                var propertiesViewInfo = v.FirstOrDefault(
                                    x => (x.Item2.EndsWith("Properties")) ||
                                         (x.Item2 == "DokumenteigenschaftenModule"));
                                if (propertiesViewInfo != null)
                                {
                                    // Activate the properties view on the document at the end
                                    // of setup after the document view was created and 
                                    // all events are registered
                                    var propertiesView = viewManager.ActivateView(
                                        "DocumentRegion", // Use the document region
                                        propertiesViewInfo.Item2, // ... for the dependent properties view
                                        propertiesViewInfo.Item3, // ... with its id
                                        propertiesViewInfo.Item4); // ... with callback method
                                    EventHandler teardownDoneEventHandler = null;
                                    // The handler is held in a variable first so that it can
                                    // unsubscribe itself; it runs once, when the properties view
                                    // has torn down, and then closes the hidden document view so
                                    // both go away together.
                                    teardownDoneEventHandler = (s, e) =>
                                    {
                                        propertiesView.TeardownDone -= teardownDoneEventHandler;
                                        viewManager.CloseView(
                                            dummyView,
                                            new CancelableCommandParameter {YesAll = true });

                                    };
                                    propertiesView.TeardownDone += teardownDoneEventHandler;

                                    // Registered on the dummy view model's locator so code inside
                                    // the document view can close the properties view; closing it
                                    // raises TeardownDone, which in turn closes the dummy view.
                                    dummyViewModel.ServiceLocator.RegisterInstance("ClosePropertiesViewAction",
                                        (Action<IBusinessApplicationViewModel>) (baVmi =>
                                        {
                                            viewManager.CloseView(
                                                propertiesView,
                                                new CancelableCommandParameter {YesAll = true});
                                        }));    
                                }
                                // Returning false tells ActivateViewDummy that no properties view
                                // was created.
                                return propertiesViewInfo != null;
                            }
                        }
                    }

                    // No properties view to create
                    return false;
                });
        }

        private void ShowLegacyVbPropertiesDialog(IViewManager viewManager)
        { 
            // The dummy view only hosts the legacy view model long enough to show its modal
            // properties dialog; it is closed again right after.
            var dummyView = viewManager.ActivateViewDummy( // Create a dummy view
                    "DocumentRegion", // Dummy View in DocumentRegion
                    this.ViewModel.DocumentPoco.DocumentTemplate.ModuleName, // Use the default document
                    this.ViewModel.IdDocument, // ... for current Document
                    (legacyView, dummyViewModel) => // With callback method
                    {
                        // register the document properties
                        dummyViewModel.ServiceLocator.RegisterInstance(
                            this.ViewModel.DocumentPoco);

                        // Lets the legacy properties dialog close the dummy view itself.
                        dummyViewModel.ServiceLocator.RegisterInstance("ClosePropertiesViewAction",
                                        (Action<IBusinessApplicationViewModel>)(baVmi =>
                                        {
                                            // Close the dummy view
                                            viewManager.CloseView(
                                                legacyView,
                                                new CancelableCommandParameter { YesAll = true });
                                        }));


                        if (dummyViewModel is IBusinessApplicationViewModel == false)
                        {
                            return false;
                        }
                        var businessApplication = dummyViewModel as IBusinessApplicationViewModel;

                        // A legacy view model that fails BuildUp makes the callback return false.
                        if (businessApplication is ILegacyBusinessApplicationViewModel
                            && !(businessApplication as ILegacyBusinessApplicationViewModel).BuildUp())
                        {
                            return false;
                        }

                        return true;
                    });
            // ShowProperties is called only for legacy view models; the dummy view is then closed
            // whenever it has a view model, even if BuildUp failed.
            if (dummyView.ViewModel is ILegacyBusinessApplicationViewModel)
            {
                // Activate the Properties Dialog
                (dummyView.ViewModel as ILegacyBusinessApplicationViewModel).ShowProperties();
            }
            // A null view model is treated as nothing left to close.
            if (dummyView.ViewModel != null)
            {
                viewManager.CloseView(
                                        dummyView,
                                        new CancelableCommandParameter { YesAll = true });
            }
        }
        
        private void ShowLinkPropertiesDialog(IViewManager viewManager)
        {
            // Opens the link-properties view as an OK/Cancel dialog, 300 wide and centered on its
            // owner; the current document view model is passed in as the setup parameter.
            viewManager.ActivateViewAsDialog(
                "NavigationModuleLinkProperiesView",
                DialogButtonsKind.OkCancel,
                null,
                 (v, vm) =>
                 { 
                     v.StartupWidth = 300;
                     v.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                     // The dialog view model is expected to implement ISetupTeardown; otherwise
                     // setup is null and the next line throws.
                     var setup = vm as ISetupTeardown;
                     setup.SetupParameter = this.ViewModel;
                 });
        }
        #endregion
    }
}
