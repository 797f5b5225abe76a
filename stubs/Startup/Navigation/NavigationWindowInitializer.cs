// Stand-in for the host's set-up of a new company window (INavigationWindowInitializer): it sets the window's
// company through the callback, which loads its navigation; a window without a company is not opened.
using System;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;

namespace Daltetec.Pelriro.Client.Modules.Startup.Navigation
{
    public class NavigationWindowInitializer : INavigationWindowInitializer
    {
        private readonly IServiceLocator _ServiceLocator;

        /// <param name="serviceLocator">Der Locator des Fensters.</param>
        public NavigationWindowInitializer(IServiceLocator serviceLocator)
        {
            _ServiceLocator = serviceLocator;
        }

        public bool Run(Action<ICompany> setCurrentCompany)
        {
            ICompany company = _ServiceLocator.GetInstance<INavigationCmc>().CurrentCompany;
            if (company == null)
            {
                return false;
            }

            setCurrentCompany(company);
            return true;
        }
    }
}
