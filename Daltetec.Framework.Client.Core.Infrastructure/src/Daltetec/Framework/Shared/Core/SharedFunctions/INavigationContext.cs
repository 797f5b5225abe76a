namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Der Kontext (Mandant, Jahr), in dem Dienstaufrufe an den Anwendungsserver laufen.
    /// </summary>
    public interface INavigationContext
    {
    }
}
