/*
 * Holds a fixed German message shown when a document cannot be displayed.
 */
namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  internal class MsgTextConstants
  {
    public const string MsgSbaNichtInstalliert = "Der Beleg kann nicht angezeigt werden.\nScannen - Buchen - Archivieren ist nicht mit der korrekten Version installiert.";
  }
}
