/*
 * Three clipboard operations. None is 0 and therefore the default value.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum ClipboardAction
    {
        None,
        Cut,
        Copy
    }
}
