using System.Threading;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Regeln für das Einfügen und das Anlegen der Kopien im Baum.
    /// </summary>
    public partial class NavigationPlacementManager
    {
        /// <summary>
        /// Eingefügt wird nur in ein Register, mit Schreibrecht auf die Aktenstruktur, und ein Register nie in sich
        /// selbst oder eines seiner Unterregister.
        /// </summary>
        public bool CanPlaceDocument(IDocument newParent, IDocument document, ClipboardAction operation, bool pasteLink)
        {
            if (newParent == null || document == null || operation == ClipboardAction.None || !NavigationContainerViewModelBase.IsRegister(newParent))
            {
                return false;
            }

            for (IDocument parent = newParent; parent != null; parent = parent.Parent)
            {
                if (parent.Equals(document))
                {
                    return false;
                }
            }

            return _AccessControlCmc.IsAccessAllowed((IAccessControlPrincipal)null, AccessControlPermissions.Write, _NavigationCmc.CurrentCompany, FunctionPermissionResourceIds.Aktenstruktur_aendern, null);
        }

        /// <summary>
        /// Lässt das Modul des Dokuments dessen Daten für die Kopie übernehmen (IBusinessApplicationInitializer.Copy
        /// unter dem Modulnamen). Ohne Initialisierer gibt es nichts zu übernehmen.
        /// </summary>
        private bool InformModule(DocumentPoco original, DocumentPoco copy)
        {
            if (original.DocumentTemplate == null || string.IsNullOrEmpty(original.DocumentTemplate.ModuleName) || NavigationContainerViewModelBase.IsRegister(original))
            {
                return true;
            }

            string moduleName = original.DocumentTemplate.ModuleName;
            try
            {
                _ServiceLocator.GetInstance<IModuleManager>().LoadModule(moduleName);
            }
            catch (ModuleNotFoundException)
            {
                // Module, die nicht getrennt vom Host existieren, haben keinen Initialisierer.
            }

            if (!_ServiceLocator.IsRegistered<IBusinessApplicationInitializer>(moduleName))
            {
                return true;
            }

            return _ServiceLocator.GetInstance<IBusinessApplicationInitializer>(moduleName).Copy(original, copy);
        }

        private NavigationItemViewModelBase CreateViewModel(RegisterViewModel newParentViewModel, DocumentPoco poco, int position)
        {
            NavigationItemViewModelBase viewModel = NavigationContainerViewModelBase.IsRegister(poco)
                ? (NavigationItemViewModelBase)_ServiceLocator.GetInstance<RegisterViewModelBase>()
                : _ServiceLocator.GetInstance<DocumentViewModelBase>();
            poco.OrderId = position;
            viewModel.InizializeDocumentProperties(CancellationToken.None, poco, newParentViewModel.NavigationItemContainerViewModel);
            viewModel.Parent = newParentViewModel;
            return viewModel;
        }
    }
}
