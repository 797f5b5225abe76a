using System.Globalization;
using System.Runtime.Serialization;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Die Version des laufenden Programms: Jahrgang, Version im Jahrgang und Build.
    /// </summary>
    [DataContract]
    public class VersionPoco
    {
        public enum VersionStringFormat
        {
            /// <summary>Die Hauptversion in zwei Teilen, z.B. "26/0310".</summary>
            MainVersionY2,

            /// <summary>Die Hauptversion in drei Teilen, z.B. "26/0310.12".</summary>
            MainVersionY3
        }

        [DataMember] public int Jahr { get; set; }
        [DataMember] public int Version { get; set; }
        [DataMember] public int Build { get; set; }

        public string ToString(VersionStringFormat format)
        {
            string mainVersion = string.Format(CultureInfo.InvariantCulture, "{0:D2}/{1:D4}", Jahr % 100, Version);
            return format == VersionStringFormat.MainVersionY3 ? mainVersion + "." + Build.ToString(CultureInfo.InvariantCulture) : mainVersion;
        }

        public override string ToString()
        {
            return ToString(VersionStringFormat.MainVersionY3);
        }
    }
}
