/*
 * Enable state. IsEnableable and IsEnabled are settable, and IsDisabled is read-only.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IEnableableItem
    {
        bool IsEnableable { get; set; }
        bool IsEnabled { get; set; }
        bool IsDisabled { get; }
    }
}
