/*
 * Request data for creating a navigation entry from a template given by application id and
 * template key. It carries a name, a year, a position relative to a reference entry, and flags for
 * initializing the entry and selecting it in the tree.
 */
using System.Runtime.Serialization;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    [DataContract]
    public class CreateDocumentParameters
    {
        [DataMember] public Guid ApplicationId { get; set; }
        [DataMember] public int DocumentTemplateKey { get; set; }
        [DataMember] public string DocumentName { get; set; }
        [DataMember] public int CalendarYear { get; set; }
        [DataMember] public int OrderId { get; set; }
        [DataMember] public DocumentLocation DocumentLocation { get; set; }
        /// <summary>
        /// Defaults to Document. The other members start at their type defaults, so
        /// DocumentLocation starts as Before.
        /// </summary>
        [DataMember] public FolderStructureType FolderStructureType { get; set; } = FolderStructureType.Document;
        [DataMember] public string DocumentSettings { get; set; }
        [DataMember] public bool InitializeDocument { get; set; }
        [DataMember] public bool SelectDocumentInTree { get; set; }

    }
}
