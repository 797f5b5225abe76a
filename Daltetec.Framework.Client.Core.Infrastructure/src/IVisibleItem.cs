/*
 * Declares a settable visibility flag for an item.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IVisibleItem
    {
        bool IsVisible { get; set; }
    }
}
