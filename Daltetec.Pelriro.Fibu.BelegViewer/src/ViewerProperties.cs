/*
 * Settings of the receipt viewer, serialized to XML under the root BelegViewProp and kept per
 * user, view mode and client. XmlSerializer runs the constructor before it reads elements, so a
 * stored XML that lacks an element keeps the default set here. BetreffBis, BetreffVon, BuchJahr
 * and BuchMonat are not set in the constructor and start as null.
 */
using System;
using System.Xml.Serialization;

namespace Daltetec.Pelriro.Fibu.BelegViewer 
{
    [Serializable]
    [XmlRoot(ElementName = "BelegViewProp")]
    public class ViewerProperties
    {
        public ViewerProperties()
        {
            this.AbruchProp = false;
            this.AnzahlBelege = 1;
            this.AnzeigeArt = ViewMode.ViewOnly;
            // OnlyNew makes AcceptDocument hide entries that are already assigned.
            this.AnzeigenDatei = DocumentsToView.OnlyNew;
            this.Archiv = false;
            this.ArchiviertBis = DateTime.Now;
            // The start date is the first day of the current year, built by parsing text, so the
            // parse follows the current culture.
            this.ArchiviertVon = DateTime.Parse("01.01." + DateTime.Now.Year.ToString());
            // Move combined with OnlyNew makes UpdateDocumentList remove entries once they are
            // confirmed.
            this.BelegVerarbeiten = BelegVerarbeitung.Move;
            this.ARCDokumentart = "Eingangsrechnung-Kosten";
            this.MitArchivDatum = false;
            this.MitBetreff = false;
            this.MitBuchDatum = false;
            this.Ordner = "";
            this.PropStartAnzeigen = true;
            this.StatusArchivBuch = ArchivStatus.Outstanding;
            this.Zoom = ZoomType.Default;
            this.ZoomArc = ZoomType.Default;
            this.MitUebernahme = false;
        }

        public bool AbruchProp { get; set; }

        public int AnzahlBelege { get; set; }

        public ViewMode AnzeigeArt { get; set; }

        public DocumentsToView AnzeigenDatei { get; set; }

        public bool Archiv { get; set; }

        public DateTime ArchiviertBis { get; set; }

        public DateTime ArchiviertVon { get; set; }

        public BelegVerarbeitung BelegVerarbeiten { get; set; }

        public string ARCDokumentart { get; set; }

        public string BetreffBis { get; set; }

        public string BetreffVon { get; set; }

        public string BuchJahr { get; set; }

        public string BuchMonat { get; set; }

        public bool MitArchivDatum { get; set; }

        public bool MitBetreff { get; set; }

        public bool MitBuchDatum { get; set; }

        public string Ordner { get; set; }

        public bool PropStartAnzeigen { get; set; }

        public ArchivStatus StatusArchivBuch { get; set; }

        public ZoomType Zoom { get; set; }

        public ZoomType ZoomArc { get; set; }

        public bool MitUebernahme { get; set; }

    }
}
