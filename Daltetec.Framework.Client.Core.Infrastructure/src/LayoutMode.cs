/*
 * Lists three layout modes; None, as the first member, is the zero default.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum LayoutMode
    {
        None,
        Normal,
        Reading
    }
}
