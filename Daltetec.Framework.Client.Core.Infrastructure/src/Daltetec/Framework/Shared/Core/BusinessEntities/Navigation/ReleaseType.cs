/*
 * Enumerates release types; None is listed first, has value zero and is what an unset field holds.
 */
namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    public enum ReleaseType
    {
        None,
        Unreleased,
        Document,
        ReleaseRequest,
        FreigabeInWork,
        Released,
        IsReleased,
        IsReleasedFromExternalFolderStructure,
        ReleasedDocument,
        Letter,
        LocalAccess,
        TransmitionAccess,
        OnlyAsLink,
        SymbLinkOnWebAccess
    }
}
