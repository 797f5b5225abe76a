/*
 * Lists three portal states; Ok, as the first member, is the zero default.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum PortalInfoType
    {
        Ok,
        Error,
        Down
    }
}
