// Stand-in for DevExpress.Utils.Menu (DX menu items) and DevExpress.Utils.DXMouseEventArgs.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem(string caption, EventHandler click)
        {
            Caption = caption;
            Click += click;
        }

        public string Caption { get; set; }

        public event EventHandler Click;

        /// <summary>Runs the item as a click on it would.</summary>
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal virtual ToolStripItem ToToolStripItem()
        {
            return new ToolStripMenuItem(Caption, null, (sender, e) => PerformClick());
        }
    }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem(string caption, EventHandler click)
            : base(caption, click)
        {
        }

        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        internal override ToolStripItem ToToolStripItem()
        {
            var item = new ToolStripMenuItem(Caption);
            item.Click += (sender, e) => PerformClick();
            foreach (DXMenuItem child in Items) item.DropDownItems.Add(child.ToToolStripItem());
            return item;
        }
    }

    public class DXMenuItemCollection : List<DXMenuItem>
    {
    }

    public class DXPopupMenu
    {
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
    }
}

namespace DevExpress.Utils
{
    public class DXMouseEventArgs : MouseEventArgs
    {
        private static readonly ConditionalWeakTable<MouseEventArgs, DXMouseEventArgs> Wrapped = new ConditionalWeakTable<MouseEventArgs, DXMouseEventArgs>();

        public DXMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {
        }

        public bool Handled { get; set; }

        public static DXMouseEventArgs GetMouseArgs(MouseEventArgs e)
        {
            return e as DXMouseEventArgs ?? Wrapped.GetValue(e, m => new DXMouseEventArgs(m.Button, m.Clicks, m.X, m.Y, m.Delta));
        }
    }
}
