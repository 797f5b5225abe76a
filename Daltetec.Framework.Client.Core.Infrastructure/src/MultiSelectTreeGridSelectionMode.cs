/*
 * Lists four selection modes; a value left uninitialized is Single, the first member.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum MultiSelectTreeGridSelectionMode
    {
        Single,
        Multiple,
        Extended,
        ExtendedMultiple
    }
}
