/*
 * Declares a single settable target reference, typed as object.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ITarget
    {
        object Target { get; set; }
    }
}
