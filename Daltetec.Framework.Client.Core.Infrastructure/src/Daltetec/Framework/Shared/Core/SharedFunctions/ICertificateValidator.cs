namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Prüft das Serverzertifikat der Verbindung zum Anwendungsserver.
    /// </summary>
    public interface ICertificateValidator
    {
    }
}
