/*
 * Pin flag shared by recent entries. Trim never drops a pinned entry.
 */
using System.Runtime.Serialization;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    [DataContract]
    public abstract class RecentSettingsItemPocoBase
    {
        [DataMember] public bool IsPinned { get; set; }
    }
}
