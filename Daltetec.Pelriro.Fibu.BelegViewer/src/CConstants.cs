/*
 * Compile-time switches that fix which alternative viewer paths are enabled; both are off.
 */
namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  internal static class CConstants
  {
    internal const bool UseWebView2AsViewer = false;
    
    internal const bool UseElectron = false;
  }
}
