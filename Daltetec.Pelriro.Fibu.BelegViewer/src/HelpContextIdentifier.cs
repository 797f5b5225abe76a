/*
 * Numeric help-context IDs for the viewer and properties screens, split by view mode and archive
 * variant.
 */
namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  internal class HelpContextIdentifier
  {
    // Viewer
    public const int ViewerViewOnly = 106;
    public const int ViewerDocumentsFromFolder = 107;
    /// <summary>
    /// Has the same value, 116, as PropertiesViewOnlyArchiv.
    /// </summary>
    public const int ViewerDocumentsFromFolderArchiv = 116;

    // Properties
    public const int PropertiesViewOnly = 108;
    public const int PropertiesViewOnlyArchiv = 116;
    public const int PropertiesDocumentsFromFolder = 109;
    public const int PropertiesDocumentsFromFolderArchiv = 115;
  }
}
