/*
 * Declares a contract for an object that holds a settable hosted view of any type.
 */
namespace Daltetec.Framework.Client.Core.UIControls
{
    public interface IViewHost
    {
        object HostedView {get; set;}

    }
}
