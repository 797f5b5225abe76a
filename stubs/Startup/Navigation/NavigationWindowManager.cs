// Stand-in for the host's navigation window manager (INavigationWindowManager of the shell program): finds, opens
// and closes the company windows through the navigation module's ICompaniesCmc, one window per company.
using System;
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;

namespace Daltetec.Pelriro.Client.Modules.Startup.Navigation
{
    public class NavigationWindowManager : INavigationWindowManager
    {
        private readonly IServiceLocator _ServiceLocator;
        private readonly ICompaniesCmc _CompaniesCmc;

        public NavigationWindowManager(IServiceLocator serviceLocator, ICompaniesCmc companiesCmc)
        {
            _ServiceLocator = serviceLocator;
            _CompaniesCmc = companiesCmc;
        }

        /// <summary>
        /// Ob der Mandant (ICompany) schon ein Fenster hat.
        /// </summary>
        public bool IsNavigationWindowOpen(object payload)
        {
            using (NavigationCmcToken token = Find(payload, SearchBehavior.LocalSearchOnly))
            {
                return token != null;
            }
        }

        /// <summary>
        /// Aktiviert das Fenster des Mandanten oder öffnet ein neues; schlägt das fehl, zeigt ShowCompanyBrowserOnFail die Mandantenauswahl.
        /// </summary>
        public bool ShowNavigationWindow(object payload, OpenBehavior openBehavior)
        {
            bool shown = false;
            bool open = IsNavigationWindowOpen(payload);
            using (NavigationCmcToken token = Find(payload, SearchBehavior.None))
            {
                if (token != null && token.NavigationCmc.CurrentCompany != null)
                {
                    shown = _CompaniesCmc.OpenWindow(token) || open;
                }
            }

            if (!shown && openBehavior == OpenBehavior.ShowCompanyBrowserOnFail)
            {
                _ServiceLocator.GetInstance<ICompanyBrowser>().ShowCompanyBrowser(_ServiceLocator, false);
            }

            return shown;
        }

        /// <summary>
        /// Schließt das Fenster des Mandanten; resetLastCompany lässt den nächsten Start ohne Mandanten beginnen.
        /// </summary>
        public Task CloseNavigationWindow(object payload, bool resetLastCompany, CancelableCommandParameter cancelableCommandParameter)
        {
            using (NavigationCmcToken token = Find(payload, SearchBehavior.LocalSearchOnly))
            {
                if (token == null)
                {
                    return CoreHelper.Nop();
                }

                _ServiceLocator.GetInstance<IUnityContainer>().RegisterInstance("ResetLastCompany", resetLastCompany);
                return _CompaniesCmc.CloseWindow(token, cancelableCommandParameter);
            }
        }

        public Task CloseAllNavigationWindows(CancelableCommandParameter cancelableCommandParameter)
        {
            return _CompaniesCmc.CloseAllWindows(cancelableCommandParameter);
        }

        public IDisposable DeferShutdown()
        {
            return _CompaniesCmc.DeferShutdown();
        }

        private NavigationCmcToken Find(object payload, SearchBehavior searchBehavior)
        {
            var company = payload as ICompany;
            return company == null ? null : _CompaniesCmc.FindNavigationCmc(company.CompanyType, company.CompanyNumber, searchBehavior);
        }
    }
}
