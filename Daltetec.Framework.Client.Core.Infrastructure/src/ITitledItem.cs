/*
 * Declares a settable title and a read-only icon for an item.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ITitledItem
    {
        string Title { get; set; }

        object Icon { get; }
    }
}
