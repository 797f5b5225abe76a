namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// Liefert lokalisierte Ressourcen: key ist der Ressourcenschlüssel, baseName der Name der Ressourcendatei
    /// (z.B. "Daltetec.Framework.Client.Core.Infrastructure.DialogResources").
    /// </summary>
    public interface ILocalizedResourceProvider
    {
        string GetString(string key, string baseName);

        object GetValue(string key, string baseName);
    }
}
