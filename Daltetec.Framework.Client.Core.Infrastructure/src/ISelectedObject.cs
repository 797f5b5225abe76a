/*
 * Declares a read-only accessor for the selected object, typed as object.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISelectedObject
    {
        object SelectedObject { get; }
    }
}
