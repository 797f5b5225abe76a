namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Geltungsbereich einer Einstellung: für alle (System) oder für den angemeldeten Benutzer.
    /// </summary>
    public enum SettingScopes
    {
        System,
        User
    }
}
