/*
 * Read-write busy flag and busy text of one item.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IBusyItem
    {
        bool IsBusy { get; set; }

        string BusyText { get; set; }
    }
}
