// Stand-in for DevExpress.XtraEditors.PictureEdit with its RepositoryItemPictureEdit properties: a
// picture in a scrollable panel with a zoom factor, and a context menu that the owner fills through
// PopupMenuShowing (DX menu items shown as a ContextMenuStrip).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.StandIn;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Events;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum ZoomingOperationMode
    {
        Default,
        MouseWheel,
        ControlMouseWheel
    }

    public enum CameraMenuItemVisibility
    {
        Auto,
        Always,
        Never
    }
}

namespace DevExpress.XtraEditors.Events
{
    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu, Point point)
        {
            PopupMenu = menu;
            Point = point;
        }

        public DXPopupMenu PopupMenu { get; }

        public Point Point { get; }

        public bool Cancel { get; set; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemPictureEdit : ISupportInitialize
    {
        private double _ZoomPercent = 100;

        internal event EventHandler Changed;

        public bool ShowScrollBars { get; set; }

        public ZoomingOperationMode ZoomingOperationMode { get; set; }

        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }

        public double ZoomPercent
        {
            get => _ZoomPercent;
            set
            {
                _ZoomPercent = Math.Max(1, value);
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>Visibility switch of the picture edit's scroll bars.</summary>
    public class PictureEditScrollBar
    {
        public bool Visible { get; set; }
    }

    public class PictureEdit : UserControl
    {
        private readonly ZoomPicturePanel _Panel = new ZoomPicturePanel { Dock = DockStyle.Fill };
        private readonly DXPopupMenu _Menu = new DXPopupMenu();

        public PictureEdit()
        {
            Controls.Add(_Panel);
            // The menu starts with a single copy item. DevExpress's PictureEdit menu also offers
            // cut, paste, delete, load and save.
            _Menu.Items.Add(new DXMenuItem("Kopieren", (sender, e) => CopyImage()));
            Properties.Changed += (sender, e) => _Panel.ZoomPercent = Properties.ZoomPercent;
            _Panel.MouseUp += (sender, e) => { if (e.Button == MouseButtons.Right) ShowMenu(e.Location); };
            _Panel.MouseClick += (sender, e) => OnMouseClick(e);
            _Panel.MouseWheel += (sender, e) => OnMouseWheel(e);
        }

        public event EventHandler LoadCompleted;

        public event PopupMenuShowingEventHandler PopupMenuShowing;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemPictureEdit Properties { get; } = new RepositoryItemPictureEdit();

        public PictureEditScrollBar HScrollBar { get; } = new PictureEditScrollBar();

        public PictureEditScrollBar VScrollBar { get; } = new PictureEditScrollBar();

        /// <summary>
        /// Only stored: nothing in this stub reads it. In DevExpress, a read-only PictureEdit
        /// doesn't let the user paste, delete or load a picture.
        /// </summary>
        public bool ReadOnly { get; set; }

        public Image Image
        {
            get => _Panel.Image;
            set
            {
                _Panel.Image = value;
                LoadCompleted?.Invoke(this, EventArgs.Empty);
            }
        }

        public void CopyImage()
        {
            if (Image != null) Clipboard.SetImage(Image);
        }

        /// <summary>Raises PopupMenuShowing and shows the (possibly changed) menu at the point.</summary>
        public void ShowMenu(Point point)
        {
            var e = new PopupMenuShowingEventArgs(_Menu, point);
            PopupMenuShowing?.Invoke(this, e);
            if (e.Cancel) return;
            var strip = new ContextMenuStrip();
            foreach (DXMenuItem item in _Menu.Items) strip.Items.Add(item.ToToolStripItem());
            strip.Show(_Panel, point);
        }
    }
}
