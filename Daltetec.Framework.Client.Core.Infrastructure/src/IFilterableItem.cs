/*
 * Settable IsMatch and HasMatch flags.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IFilterableItem
    {
        bool IsMatch { get; set; }
        bool HasMatch { get; set; }
    }
}
