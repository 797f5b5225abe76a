/*
 * Declares paired operations for placing folder-structure entries: CanPlaceDocument and
 * PlaceDocument handle an existing document with a clipboard action and an optional link, while
 * the External pair handles entries given only by their names.
 */
using System.Collections.Generic;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Modules.Navigation
{
    /// <summary>
    /// Regeln und Ausführung für das Einfügen (Ausschneiden, Kopieren, Verknüpfen) von Einträgen der Ordnerstruktur.
    /// </summary>
    public interface INavigationItemPlacementManager
    {
        bool CanPlaceDocument(IDocument newParent, IDocument document, ClipboardAction operation, bool pasteLink);

        void PlaceDocument(IDocument newParent, IDocument originalDocument, ClipboardAction operation, int position, bool pasteLink);

        bool CanPlaceDocumentExternal(IDocument parent);

        void PlaceDocumentExternal(IDocument newParent, IEnumerable<string> externalDocumentNames, int position, bool pasteLink);
    }
}
