using WAC.Applications.ExportImport.EGZM;

namespace Daltetec.Pelriro.Fibu.ZM;

/// <summary>
/// Der EGZM-Importer des WAC, angesprochen über IZMImport.
/// </summary>
internal class ZMImport : EGZMImport, IZMImport
{
}
