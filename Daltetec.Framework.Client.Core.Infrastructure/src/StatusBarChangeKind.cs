/*
 * Lists two kinds of status bar change: identity and loading status.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum StatusBarChangeKind
    {
        Identity,
        LoadingStatus
    }
}
