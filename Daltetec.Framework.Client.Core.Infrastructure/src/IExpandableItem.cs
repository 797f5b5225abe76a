/*
 * Settable flags for whether an item can expand and whether it has.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IExpandableItem
    {
        bool IsExpandable { get; set; }
        bool IsExpanded { get; set; }
    }
}
