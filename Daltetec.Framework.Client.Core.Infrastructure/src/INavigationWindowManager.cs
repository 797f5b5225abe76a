/*
 * Opens, checks and closes navigation windows identified by an untyped payload. Closing is
 * asynchronous and takes a CancelableCommandParameter. DeferShutdown returns an IDisposable to
 * dispose when the deferral should end.
 */
using System;
using System.Threading.Tasks;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface INavigationWindowManager
    {
        bool IsNavigationWindowOpen(object payload);

        bool ShowNavigationWindow(object payload, OpenBehavior openBehavior);

        Task CloseNavigationWindow(object payload, bool resetLastCompany, CancelableCommandParameter cancelableCommandParameter);

        Task CloseAllNavigationWindows(CancelableCommandParameter cancelableCommandParameter);

        IDisposable DeferShutdown();
    }
}
