/*
 * Sets a named region's state to a bool and returns a bool.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IExpandableRegion
    {
        bool SetRegionState(string regionName, bool newState);
    }
}
