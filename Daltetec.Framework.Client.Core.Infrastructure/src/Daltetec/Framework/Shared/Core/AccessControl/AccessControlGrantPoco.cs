using System.Runtime.Serialization;

namespace Daltetec.Framework.Shared.Core.AccessControl
{
    /// <summary>
    /// Ein Recht des Benutzers: Berechtigungen auf ein Objekt einer Kategorie (Company, Year, Function, Template,
    /// Document oder die Kategorie eines Mandanten). Key "*" gilt für alle Objekte, CompanyNumber 0 für alle Mandanten.
    /// </summary>
    [DataContract]
    public class AccessControlGrantPoco
    {
        [DataMember] public string Category { get; set; }
        [DataMember] public string Key { get; set; }
        [DataMember] public int CompanyNumber { get; set; }
        [DataMember] public AccessControlPermissions Permissions { get; set; }
    }
}
