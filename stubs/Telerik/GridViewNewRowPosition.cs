// Stand-in for Telerik UI for WPF: Telerik.Windows.Controls.GridView.GridViewNewRowPosition, where a grid shows
// its "add new row" line.
namespace Telerik.Windows.Controls.GridView
{
    public enum GridViewNewRowPosition
    {
        None,
        Top,
        Bottom
    }
}
