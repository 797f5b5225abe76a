/*
 * Settable integer order of an item.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IOrderedItem
    {
        int OrderId { get; set; }
    }
}
