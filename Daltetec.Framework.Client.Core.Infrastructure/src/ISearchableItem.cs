/*
 * Declares start and stop search icons and a label text for a searchable item.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISearchableItem
    {
        object StartSearchIcon { get; set; }
        object StopSearchIcon { get; set; }

        string SearchLabelText { get; set; }
    }
}
