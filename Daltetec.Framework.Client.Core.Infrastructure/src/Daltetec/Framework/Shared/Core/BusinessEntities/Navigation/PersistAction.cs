/*
 * Enumerates persist actions; None is listed first, so it is the default value.
 */
namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    public enum PersistAction
    {
        None,
        Create,
        Update,
        Store,
        Delete,
        Add,
        Cut,
        Copy,
        Change
    }
}
