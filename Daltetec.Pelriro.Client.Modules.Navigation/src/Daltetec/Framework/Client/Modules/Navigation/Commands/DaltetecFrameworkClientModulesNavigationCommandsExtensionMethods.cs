using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Modules.Navigation.Commands
{
    public static class DaltetecFrameworkClientModulesNavigationCommandsExtensionMethods
    {
        /// <summary>
        /// Speichert einen neuen Knoten unter dem Register und hängt ihn dort ein (Anlegen per Dialog).
        /// </summary>
        public static void PersistDocument(this INavigationCmc navCmc,
                                           RegisterViewModelBase newParentRegister,
                                           RegisterViewModelBase oldParentRegister,
                                           NavigationItemViewModelBase documentToPersist)
        {
            navCmc.PersistDocument(newParentRegister, oldParentRegister, documentToPersist, PersistAction.Add);
        }
    }
}
