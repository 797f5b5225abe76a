/*
 * Lists the streaming states of a resource; None, as zero, is the default.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum ResourceType
    {
        None,
        Initialize,
        IsStreaming,
        StreamingComplete,
        StreamingCancelled
    }
}
