/*
 * Lists stream states; None is the zero default.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum StreamStatus
    {
        None,
        CancellationRequested,
        Error,
        Complete
    }
}
