using System.Collections.Generic;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.Bank
{
    /// <summary>
    /// Das Bankenverzeichnis des Anwendungsservers, im Client zwischengespeichert.
    /// </summary>
    public interface IBankCmc
    {
        List<BankPoco> GetAllBanken();
    }
}
