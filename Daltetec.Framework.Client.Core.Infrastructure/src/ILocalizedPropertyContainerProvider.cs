/*
 * Exposes a localized property container and a localized resource provider.
 */
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ILocalizedPropertyContainerProvider
    {
        LocalizedPropertyContainer LocalizedPropertyContainer { get; }

        ILocalizedResourceProvider LocalizedResourceProvider { get; }
    }
}
