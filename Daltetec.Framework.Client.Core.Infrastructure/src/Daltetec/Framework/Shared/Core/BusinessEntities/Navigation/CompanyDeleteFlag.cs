/*
 * Deletion state of a company; NotDeleted is 0 and so the default.
 */
namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    public enum CompanyDeleteFlag
    {
        NotDeleted,
        MarkedForDeletion,
        Deleted
    }
}
