/*
 * Kinds of change an item can undergo; its namespace is BasicServices.Common.
 */
namespace Daltetec.Framework.Shared.Core.BasicServices.Common
{
    public enum ChangeKind
    {
        None,
        Create,
        Change,
        Changed,
        Deleted
    }
}
