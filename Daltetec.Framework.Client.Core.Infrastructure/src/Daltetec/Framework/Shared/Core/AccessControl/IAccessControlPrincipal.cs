namespace Daltetec.Framework.Shared.Core.AccessControl
{
    /// <summary>
    /// Der Benutzer, für den eine Berechtigung geprüft wird; null steht für den angemeldeten Benutzer.
    /// </summary>
    public interface IAccessControlPrincipal
    {
        string UserName { get; }
    }
}
