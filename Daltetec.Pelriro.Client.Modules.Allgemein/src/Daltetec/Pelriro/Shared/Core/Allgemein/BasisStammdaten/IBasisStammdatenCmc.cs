using System.Collections.Generic;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten
{
    /// <summary>
    /// Die Basisstammdaten (Orte, Länder, Kommunikationsmittel) des Anwendungsservers, im Client zwischengespeichert.
    /// </summary>
    public interface IBasisStammdatenCmc
    {
        List<OrtPoco> GetAllOrte();

        List<LandPoco> GetAllLaender();

        List<KommunikationsmittelPoco> GetAllKommunikationsmittel();
    }
}
