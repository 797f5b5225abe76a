namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    /// <summary>
    /// Lage eines neuen Eintrags zum Bezugseintrag.
    /// </summary>
    public enum DocumentLocation
    {
        Before,
        After,
        Inside,
        Online
    }
}
