/*
 * Data contract entry that pairs a folder structure id and a released document id with a user name
 * and a display name.
 */
using System.Runtime.Serialization;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    [DataContract]
    public class ReleasedDocumentPoco
    {
        [DataMember] public Guid IdFolderStructure { get; set; }
        [DataMember] public Guid IdReleasedDocument { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public string DisplayName { get; set; }

    }
}
