using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Die Mandantenauswahl des Hosts.
    /// </summary>
    public interface ICompanyBrowser
    {
        void ShowCompanyBrowser(IServiceLocator serviceLocator, bool isStartup);
    }
}
