// Stand-in for the licence server behind ILicensingCmc: no module is licensed here, so every
// licensed feature ends at its licence refusal.
using Daltetec.Framework.Shared.Core.BasicServices;

namespace Licensing
{
    public class LicensingCmc : ILicensingCmc
    {
        public bool IsModuleLicensed(string moduleName)
        {
            return false;
        }
    }
}
