namespace Daltetec.Framework.Shared.Core.BusinessEntities.Navigation
{
    /// <summary>
    /// Ein Eintrag der Navigation (Ordner, Dokument).
    /// </summary>
    public interface IDocument
    {
        string DocumentName { get; }

        int CalendarYear { get; }

        FolderStructureType FolderStructureType { get; }

        DocumentTemplatePoco DocumentTemplate { get; }

        IDocument Parent { get; }

    }
}
