using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications
{
    /// <summary>Ein externes Programm.</summary>
    [DataContract]
    public class ExternalApplicationPoco
    {
        /// <summary>Der Schlüssel; 0 bei einem neuen Programm.</summary>
        [DataMember] public int ProgKey { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string Executable { get; set; }
        [DataMember] public string Arguments { get; set; }
        [DataMember] public int Mittype { get; set; }
        /// <summary>-1: ein mitgeliefertes Programm, 0: ein eigenes.</summary>
        [DataMember] public int Original { get; set; }
        [DataMember] public int Gruppe { get; set; }
        [DataMember] public ExternalApplicationValidity Validity { get; set; }
        /// <summary>Der Benutzer, dem ein nur für ihn gültiges Programm gehört.</summary>
        [DataMember] public int PsId { get; set; }
    }
}
