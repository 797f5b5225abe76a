/*
 * Declares asynchronous setup and teardown, with a settable parameter of any type for setup.
 */
using System.Threading.Tasks;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISetupTeardown
    {
        object SetupParameter { get; set; }
        Task SetupAsync();
        Task TeardownAsync();
    }
}
