/*
 * Lists display states for a view; None is the zero default.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum ViewDisplayState
    {
        None,
        Active,
        Visible,
        Hidden
    }
}
