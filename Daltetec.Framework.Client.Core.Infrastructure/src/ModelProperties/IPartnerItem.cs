/*
 * Declares an item that exposes another item of the same contract as its partner.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure.ModelProperties
{
    public interface IPartnerItem
    {
        IPartnerItem Partner { get; }
    }
}
