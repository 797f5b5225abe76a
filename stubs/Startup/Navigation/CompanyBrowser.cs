// Stand-in for the host's company browser (ICompanyBrowser, the shell's dialog to pick a company): the company
// to pick is given when it is made; it is looked up at the application server and its window shown, else nothing.
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;

namespace Daltetec.Pelriro.Client.Modules.Startup.Navigation
{
    public class CompanyBrowser : ICompanyBrowser
    {
        private readonly int? _CompanyNumber;

        /// <param name="companyNumber">Der Mandant, den der Anwender auswählt; null bricht die Auswahl ab.</param>
        public CompanyBrowser(int? companyNumber)
        {
            _CompanyNumber = companyNumber;
        }

        public void ShowCompanyBrowser(IServiceLocator serviceLocator, bool isStartup)
        {
            if (_CompanyNumber == null)
            {
                return;
            }

            CompanyPoco company = serviceLocator.ExecuteChannelFunc<IPelriroService, CompanyPoco>(s => s.GetCompany(_CompanyNumber.Value, CompanyType.Company));
            if (company != null)
            {
                serviceLocator.GetInstance<INavigationWindowManager>().ShowNavigationWindow(company, OpenBehavior.Default);
            }
        }
    }
}
