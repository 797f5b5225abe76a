using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
    /// <summary>
    /// Eine angebotene Vorlage im Dialog "AddDocumentTemplate": ihr Titel und die Art der Einträge, die aus ihr entstehen.
    /// </summary>
    public class DocumentTemplateViewModel : LocalizedViewModel
    {
        public DocumentTemplateViewModel(ILocalizedResourceProvider localizedResourceProvider, DocumentTemplatePoco template, FolderStructureType folderStructureType, string title)
            : base(localizedResourceProvider)
        {
            Template = template;
            FolderStructureType = folderStructureType;
            Title = title;
        }

        public DocumentTemplatePoco Template { get; private set; }

        public FolderStructureType FolderStructureType { get; private set; }
    }
}
