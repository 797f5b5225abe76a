/*
 * Lists two message kinds; ImportantMessage, as the first member, is the zero default.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum MessageType
    {
        ImportantMessage,
        PortalInfo
    }
}
