/*
 * Declares management of company windows around NavigationCmcToken. The Find methods return tokens
 * by last use, person id, company type and number, or emptiness, and OpenWindow and CloseWindow
 * take those tokens. Closing is asynchronous and takes a CancelableCommandParameter, and
 * DeferShutdown returns an IDisposable.
 */
using System;
using System.Threading.Tasks;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Verwaltet die Mandantenfenster der Anwendung, je Mandant ein Fenster mit eigenem NavigationCmc.
    /// </summary>
    public interface ICompaniesCmc
    {
        event EventHandler Shutdown;

        NavigationCmcToken FindLastNavigationCmc();

        NavigationCmcToken FindNavigationCmc(Guid companyPersonId, SearchBehavior searchbehavior);

        NavigationCmcToken FindNavigationCmc(CompanyType companyType, int companyNumber, SearchBehavior searchbehavior);

        NavigationCmcToken FindEmptyNavigationCmc();

        bool OpenWindow(NavigationCmcToken navigationCmcToken);

        Task CloseWindow(NavigationCmcToken navigationCmcToken, CancelableCommandParameter cancelableCommandParameter);

        Task CloseAllWindows(CancelableCommandParameter cancelableCommandParameter);

        IDisposable DeferShutdown();

        /// <summary>
        /// Takes the same number and type pair that the second FindNavigationCmc overload searches
        /// by.
        /// </summary>
        Guid GetPersonId(int companyNumber, CompanyType companyType);

        bool IsDummyCompanyOpened();
    }
}
