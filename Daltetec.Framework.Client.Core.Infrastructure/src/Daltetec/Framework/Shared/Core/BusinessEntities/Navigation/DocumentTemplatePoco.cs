/*
 * Serializable description of a document template: application and template key, module, behavior
 * flags, and resource keys for a localized title and image.
 */
using System.Runtime.Serialization;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    /// <summary>
    /// Die Vorlage, aus der ein Dokument angelegt wurde.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DocumentTemplatePoco : INavigationItem
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public Guid ApplicationId { get; set; }
        [DataMember] public int DocumentTemplateKey { get; set; }
        [DataMember] public string ModuleName { get; set; }
        [DataMember] public bool IsSingleInstance { get; set; }
        [DataMember] public bool IsFolder { get; set; }
        [DataMember] public bool Printable { get; set; }
        [DataMember] public string DisplayName { get; set; }
        /// <summary>
        /// GetFullDocumentTitle looks this key up in the resource named by ResxNameTitle. When the
        /// key is empty, it uses DocumentName instead.
        /// </summary>
        [DataMember] public string ResxKeyTitle { get; set; }
        [DataMember] public string ResxNameTitle { get; set; }
        [DataMember] public string ResxKeyImage { get; set; }
        [DataMember] public string ResxNameImage { get; set; }

    }
}
