using System;
using System.Windows.Forms;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
  /// <summary>
  /// Hilfsklasse, um für die Owner-Parameter der Message-Boxen ein Fenster-Handle zu erhalten
  /// </summary>
  /// <seealso cref="System.Windows.Forms.IWin32Window" />
  internal class WindowWrapper : IWin32Window
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="WindowWrapper"/> class.
    /// </summary>
    /// <param name="handle">The handle.</param>
    public WindowWrapper(nint handle)
    {
      _hWnd = handle;
    }

    private nint _hWnd;
    public nint Handle
    {
      get { return _hWnd; }
    }
  }
}
