using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    public static class ServiceLocatorFactory
    {
        /// <summary>
        /// Der ServiceLocator, den die Anwendung beim Start mit ServiceLocator.SetLocatorProvider gesetzt hat.
        /// </summary>
        public static IServiceLocator CurrentServiceLocator
        {
            get { return ServiceLocator.Current; }
        }
    }
}
