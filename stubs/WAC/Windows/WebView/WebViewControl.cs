// Stand-in for WAC.Windows.WebView.WebViewControl, the host's browser control (declared by the
// receipt viewer, not shown by it).
using System.Windows.Forms;

namespace WAC.Windows.WebView
{
    public class WebViewControl : UserControl
    {
    }
}
