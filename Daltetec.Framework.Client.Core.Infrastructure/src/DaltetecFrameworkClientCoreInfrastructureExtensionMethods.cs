using System.Windows;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public static class DaltetecFrameworkClientCoreInfrastructureExtensionMethods
    {
        /// <summary>
        /// Setzt den Titel des ViewModels aus der Ressource (z.B. den Titel eines Dialogs).
        /// </summary>
        public static void SetTitleResourceKeys(this IViewModel viewModel, string titleResourceKey, string titleResourceBaseName)
        {
            var titled = viewModel as ITitledItem;
            if (titled == null)
            {
                return;
            }

            var provider = viewModel as ILocalizedPropertyContainerProvider;
            if (provider != null)
            {
                provider.LocalizedPropertyContainer.SetResourceKeys(() => titled.Title, titleResourceKey, titleResourceBaseName);
            }
            else
            {
                titled.Title = viewModel.ServiceLocator.GetInstance<Daltetec.Framework.Shared.Core.SharedFunctions.ILocalizedResourceProvider>().GetString(titleResourceKey, titleResourceBaseName);
            }
        }

        /// <summary>
        /// Der ServiceLocator, den der Host an ein Element (z.B. das Fenster einer Region) gehängt hat.
        /// </summary>
        public static IServiceLocator GetServiceLocator(this DependencyObject element)
        {
            return (IServiceLocator)element.GetValue(WindowRegionBehaviorBase.ServiceLocatorProperty);
        }
    }
}
