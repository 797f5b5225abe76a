/*
 * Data contract result of a release: a success flag and, per user, the entries of the released
 * documents that user links to.
 */
using System.Runtime.Serialization;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    [DataContract]
    public class ReleaseDocumentResult
    {
        [DataMember] public bool Successful { get; set; }
        /// <summary>
        /// Starts empty for a new instance.
        /// </summary>
        [DataMember] public System.Collections.Generic.List<ReleasedDocumentPoco> UsersWithLinkToDocument { get; set; } = new System.Collections.Generic.List<ReleasedDocumentPoco>();

    }
}
