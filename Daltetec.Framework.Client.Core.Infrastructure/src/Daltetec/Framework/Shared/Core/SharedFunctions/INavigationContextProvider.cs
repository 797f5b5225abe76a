/*
 * Supplies an INavigationContext, the kind of value that channel creation takes.
 */
namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    public interface INavigationContextProvider
    {
        INavigationContext Context { get; }
    }
}
