// Stand-in for Tampa.Kernel.ContextData: the document context the host hands to a work item
// (Items["ContextInformation"]).
namespace Tampa.Kernel
{
    public class ContextData
    {
        /// <summary>Calendar year of the document.</summary>
        public int Jahr { get; set; }

        /// <summary>Person id of the client (Mandant).</summary>
        public int PersonId { get; set; }

        /// <summary>Id of the employee working on the document.</summary>
        public int MitId { get; set; }

        /// <summary>Kind of file (2 = office file, Kanzleiakte).</summary>
        public int Aktentyp { get; set; }

        /// <summary>Client number (Mandantennummer).</summary>
        public int ManNr { get; set; }

        /// <summary>Id of the period (Zeitraum.Zt_Id) the document belongs to.</summary>
        public int ZeitId { get; set; }

        /// <summary>Number of the responsible office (zuständige Kanzlei).</summary>
        public int ZustKanzlei { get; set; }
    }
}
