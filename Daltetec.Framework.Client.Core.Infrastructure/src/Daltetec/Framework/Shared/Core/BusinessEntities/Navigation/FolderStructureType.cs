/*
 * Kinds of folder-structure entries. None is fixed at 0, and the rest count up from 1 in order of
 * declaration, so inserting a member shifts the number of every later one.
 */
namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    /// <summary>
    /// Art eines Eintrags der Ordnerstruktur.
    /// </summary>
    public enum FolderStructureType
    {
        None = 0,
        Root,
        SYSTEM,
        Year,
        Register,
        FolderStructure,
        FolderStructureRegister,
        FolderStructureDocument,
        DocumentRegister,
        Folder,
        SubFolder,
        Group,
        Project,
        Database,
        FunctionTree,
        /// <summary>
        /// Default FolderStructureType of CreateDocumentParameters.
        /// </summary>
        Document,
        DocumentWithSchedules,
        DocumentTemplateFolder,
        Template,
        FieldEntry,
        LinkedDocument,
        LinkedEntry,
        Linked,
        Link,
        DocumentLink,
        DirectLink,
        ExternallyLinked,
        ReleasedDocAgent,
        ReleasedDocTCP
    }
}
