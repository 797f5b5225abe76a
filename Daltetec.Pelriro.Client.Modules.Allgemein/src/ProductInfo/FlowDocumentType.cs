namespace Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo
{
    /// <summary>
    /// Die Ansichten des Produktinformationsbereichs. None (0) ist keine Ansicht: so ändert die erste
    /// Auswahl in Setup den Typ immer und meldet RssDocument neu.
    /// </summary>
    public enum FlowDocumentType
    {
        None,
        RssFeed,
        Produktinformation,
        Uebersicht,
        UpdateInfo,
        WichtigeHinweise
    }
}
