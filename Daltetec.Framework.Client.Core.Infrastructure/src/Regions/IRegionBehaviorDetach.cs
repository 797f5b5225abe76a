/*
 * Declares a region behavior that can also be detached.
 */
using Microsoft.Practices.Composite.Regions;

namespace Daltetec.Framework.Client.Core.Infrastructure.Regions
{
    public interface IRegionBehaviorDetach : IRegionBehavior
    {
        void Detach();
    }
}
