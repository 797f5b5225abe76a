namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Auskunft, ob ein Zusatzmodul lizenziert ist.
    /// </summary>
    public interface ILicensingCmc
    {
        bool IsModuleLicensed(string moduleName);
    }
}
