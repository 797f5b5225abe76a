/*
 * Declares whether an item may be selected and whether it is selected now.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISelectableItem
    {
        bool IsSelectable { get; set; }

        bool IsSelected { get; set; }
    }
}
