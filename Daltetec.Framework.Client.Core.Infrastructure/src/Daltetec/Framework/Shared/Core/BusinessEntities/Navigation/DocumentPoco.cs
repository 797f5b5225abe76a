/*
 * One entry of a company's folder structure as the navigation service sends it, plus a client-side
 * tree built from Parent and Children. The service sends entries flat, linked by
 * IdParentFolderStructure. Parent and Children are IgnoreDataMember, so any tree is lost in
 * transfer. IdFolderStructure is the identity used by equality, hashing and the link tests in
 * IsCurrentOrLinkedDocument.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    [Serializable]
    [DataContract]
    public class DocumentPoco : IDocument
    {
        /// <summary>
        /// Can become null through the setter or through deserialization, which skips field
        /// initializers; the Children getter then recreates it.
        /// </summary>
        private List<DocumentPoco> _Children = new List<DocumentPoco>();

        [DataMember] public Guid IdFolderStructure { get; set; }
        [DataMember] public Guid IdParentFolderStructure { get; set; }
        [DataMember] public Guid IdDocumentInfo { get; set; }
        [DataMember] public string DocumentSettings { get; set; }
        [DataMember] public FolderStructureType FolderStructureType { get; set; }
        [DataMember] public Guid IdFilterGroup { get; set; }
        [DataMember] public Guid IdRegister { get; set; }
        [DataMember] public Guid IdDefaultRegister { get; set; }
        [DataMember] public int OrderId { get; set; }
        [DataMember] public Guid LinkSourceId { get; set; }
        [DataMember] public ReleaseType ReleaseType { get; set; }
        [DataMember] public Guid ReleaseId { get; set; }
        [DataMember] public string OriginalDocumentNameOfReleasedDoc { get; set; }
        [DataMember] public string OwnerUserNameOfReleasedDoc { get; set; }
        [DataMember] public bool DocumentNotInNavigation { get; set; }
        [DataMember] public DateTime OpenedAt { get; set; }
        [DataMember] public DateTime ChangedAt { get; set; }

        [IgnoreDataMember]
        public IDocument Parent { get; set; }

        [IgnoreDataMember]
        public List<DocumentPoco> Children
        {
            // Replaces a null list on read, so Children never returns null.
            get { return _Children ?? (_Children = new List<DocumentPoco>()); }
            set { _Children = value; }
        }

        /// <summary>
        /// Kopie des Eintrags samt Kindern unter dem angegebenen Vater.
        /// </summary>
        public DocumentPoco Clone(DocumentPoco parent)
        {
            // MemberwiseClone copies every field shallowly, so the clone shares DocumentTemplate
            // with the original.
            var clone = (DocumentPoco)MemberwiseClone();
            clone.Parent = parent;
            // Replaces the list reference that MemberwiseClone copied; otherwise the clone would
            // add its children to the original's list.
            clone._Children = new List<DocumentPoco>();
            foreach (DocumentPoco child in Children)
            {
                // Recurses so each descendant is copied with the copied node as Parent; a root
                // with two children gives three new objects.
                clone._Children.Add(child.Clone(clone));
            }

            return clone;
        }

        /// <summary>
        /// True für diesen Eintrag und für Einträge, die auf ihn verweisen oder auf die er verweist.
        /// </summary>
        public bool IsCurrentOrLinkedDocument(IDocument document)
        {
            // Covers the same reference and entries with an equal, non-empty IdFolderStructure.
            if (Equals(document))
            {
                return true;
            }

            var other = document as DocumentPoco;
            // Example: A has LinkSourceId X. A matches B whose IdFolderStructure is X, and C whose
            // LinkSourceId is also X. B matches A by the reverse test. An empty LinkSourceId on
            // either side never causes a match.
            return other != null &&
                   ((LinkSourceId != Guid.Empty && (LinkSourceId == other.IdFolderStructure || LinkSourceId == other.LinkSourceId)) ||
                    (other.LinkSourceId != Guid.Empty && other.LinkSourceId == IdFolderStructure));
        }

        /// <summary>
        /// Ein freigegebenes Dokument lässt sich nur öffnen, wenn die Freigabe Eigenschaften mitgebracht hat.
        /// </summary>
        public bool ReleasedDocumentHasProperties()
        {
            // An empty string counts as no properties, the same as null.
            return !string.IsNullOrEmpty(DocumentSettings);
        }

        public override bool Equals(object obj)
        {
            var other = obj as DocumentPoco;
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // An entry with an empty IdFolderStructure equals only itself, so unsaved entries stay
            // distinct.
            return IdFolderStructure != Guid.Empty && IdFolderStructure == other.IdFolderStructure;
        }

        public override int GetHashCode()
        {
            // All unsaved entries share the hash of Guid.Empty. This stays consistent with Equals,
            // because they only collide and never compare equal.
            return IdFolderStructure.GetHashCode();
        }

        public override string ToString()
        {
            return DocumentName;
        }

        [DataMember]
        public DocumentTemplatePoco DocumentTemplate { get; set; }

        [DataMember]
        public string DocumentName { get; set; }

        [DataMember]
        public int CalendarYear { get; set; }
    }
}
