using System;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
  /// <summary>
  /// Event arguments for adding a document to the folder structure.
  /// </summary>
  public class AddDocumentToFolderStructureEventArgs : EventArgs
  {
    /// <summary>
    /// Gets the DocumentPoco of the document to add.
    /// </summary>
    public DocumentPoco Document { get; private set; }
    
    /// <summary>
    /// Gets the location where the document should be added.
    /// </summary>
    public DocumentLocation Location { get; private set; }
    
    /// <summary>
    /// Gets the reference document.
    /// </summary>
    /// <remarks>
    /// Reference document is the DocumentPoco of the document from which the document is created (e.g. maintenance assembly instruction)
    /// or the DocumentPoco of the folder if the document is independent.
    /// </remarks>
    public DocumentPoco ReferenceDocument { get; private set; }

    /// <summary>
    /// Gets a value that indicates whether the document should be selected in the tree.
    /// </summary>
    /// <remarks>
    /// The same as DocumentPoco.IsSelected.
    /// </remarks>
    public bool SelectDocumentInTree { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AddDocumentToFolderStructureEventArgs"/> class.
    /// </summary>
    /// <param name="document">The DocumentPoco of the document to add.</param>
    /// <param name="location">The location to which the document should be added.</param>
    /// <param name="referenceDocument">The reference document.</param>
    /// <param name="selectDocumentInTree">The DocumentPoco.IsSelected property.</param>
    public AddDocumentToFolderStructureEventArgs(DocumentPoco document, DocumentLocation location, DocumentPoco referenceDocument, bool selectDocumentInTree)
    {
      // The constructor stores the arguments without checks; the handler in
      // NavigationContainerViewModel dereferences Document, and it returns early only if no tree
      // item matches ReferenceDocument.
      Document = document;
      Location = location;
      // ReferenceDocument is matched with Equals against the items of the tree, so it has to be
      // equal to a document that is already shown there.
      ReferenceDocument = referenceDocument;
      // When true, the inserted item becomes the SelectedItem of the navigation pane as soon as it
      // is added.
      SelectDocumentInTree = selectDocumentInTree;
    }
  }
}
