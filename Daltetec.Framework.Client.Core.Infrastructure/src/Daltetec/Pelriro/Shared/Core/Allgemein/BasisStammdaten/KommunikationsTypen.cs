namespace Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten
{
    /// <summary>Die Art eines Kommunikationsmittels: eine Nummer, eine E-Mail-Adresse oder eine Internetadresse.</summary>
    public enum KommunikationsTypen
    {
        Telefon,
        EMail,
        HomePage
    }
}
