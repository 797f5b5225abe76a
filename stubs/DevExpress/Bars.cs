// Stand-in for the DevExpress ribbon and bar items FormUStVA uses (DevExpress.XtraBars: BarItem,
// BarButtonItem, BarStaticItem, PopupMenu; DevExpress.XtraBars.Ribbon: RibbonForm, RibbonControl,
// RibbonPage, RibbonPageGroup, RibbonStatusBar) over WinForms: the ribbon shows its pages as tabs,
// each group as a captioned panel; a button is a tool-strip button (a drop-down over its popup
// menu's items when it has one), a static item a label; item captions update their controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarButtonStyle
    {
        Default,
        DropDown,
        Check
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItemImageOptions
    {
        public Image Image { get; set; }

        public Image LargeImage { get; set; }
    }

    public class BarItem : Component
    {
        private string _Caption;
        internal readonly List<ToolStripItem> Views = new List<ToolStripItem>();

        public event ItemClickEventHandler ItemClick;

        public string Name { get; set; }

        public int Id { get; set; }

        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();

        public SuperToolTip SuperTip { get; set; }

        public bool Enabled { get; set; } = true;

        public string Caption
        {
            get { return _Caption; }
            set
            {
                _Caption = value;
                foreach (ToolStripItem view in Views)
                {
                    view.Text = value;
                    view.Owner?.PerformLayout();
                    view.Owner?.Invalidate();
                }
            }
        }

        /// <summary>Runs the item as a click does.</summary>
        public void PerformClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }

        /// <summary>A tool-strip item that shows this bar item.</summary>
        internal virtual ToolStripItem CreateView(bool large)
        {
            return null;
        }

        protected ToolStripItem Register(ToolStripItem view)
        {
            view.Text = _Caption;
            view.Name = Name;
            // Enabled is copied into a view only when the view is created, so setting Enabled
            // later leaves existing buttons as they were, unlike DevExpress, where the change
            // reaches every link of the item.
            view.Enabled = Enabled;
            if (SuperTip != null)
            {
                // The stub shows a super tip as plain tool-tip text taken from its ToString, not
                // as the rich tooltip DevExpress draws.
                view.ToolTipText = SuperTip.ToString();
            }
            Views.Add(view);
            return view;
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonStyle ButtonStyle { get; set; }

        public bool ActAsDropDown { get; set; }

        public PopupMenu DropDownControl { get; set; }

        internal override ToolStripItem CreateView(bool large)
        {
            ToolStripItem view;
            // Here a drop-down is a ToolStripDropDownButton with no click handler, so clicking it
            // only opens the menu and never raises ItemClick. In DevExpress, a DropDown button
            // without ActAsDropDown raises ItemClick from its main part. The menu's items are
            // copied once, when the view is made. The Check style becomes a plain button with no
            // checked state, unlike DevExpress, where it toggles Down.
            if (DropDownControl != null && (ActAsDropDown || ButtonStyle == BarButtonStyle.DropDown))
            {
                ToolStripDropDownButton dropDown = new ToolStripDropDownButton();
                dropDown.DropDownItems.AddRange(DropDownControl.CreateItems());
                view = dropDown;
            }
            else
            {
                view = new ToolStripButton();
                view.Click += (s, e) => PerformClick();
            }
            view.Image = large ? ImageOptions.LargeImage ?? ImageOptions.Image : ImageOptions.Image;
            view.ImageScaling = ToolStripItemImageScaling.None;
            view.TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
            return Register(view);
        }
    }

    public class BarStaticItem : BarItem
    {
        internal override ToolStripItem CreateView(bool large)
        {
            return Register(new ToolStripLabel());
        }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public BarItem Item { get; }

        public bool BeginGroup { get; set; }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        public BarItemLink Add(BarItem item)
        {
            return Add(item, false);
        }

        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            BarItemLink link = new BarItemLink(item, beginGroup);
            base.Add(link);
            return link;
        }
    }

    public class BarItems : List<BarItem>
    {
    }

    /// <summary>A menu of bar items, shown as the drop-down of a button.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu()
        {
        }

        public PopupMenu(IContainer container) : this()
        {
            container?.Add(this);
        }

        public string Name { get; set; }

        public Ribbon.RibbonControl Ribbon { get; set; }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        internal ToolStripItem[] CreateItems()
        {
            List<ToolStripItem> items = new List<ToolStripItem>();
            foreach (BarItemLink link in ItemLinks)
            {
                if (link.BeginGroup && items.Count > 0)
                {
                    items.Add(new ToolStripSeparator());
                }
                ToolStripItem view = link.Item.CreateView(false);
                if (view != null)
                {
                    items.Add(view);
                }
            }
            return items.ToArray();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonPageGroupItemsLayout
    {
        Default,
        OneRow,
        TwoRows,
        ThreeRows
    }

    public class RibbonPageGroup : Component
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public RibbonPageGroupItemsLayout ItemsLayout { get; set; }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        internal Control CreateView()
        {
            int rows = ItemsLayout == RibbonPageGroupItemsLayout.TwoRows ? 2 : ItemsLayout == RibbonPageGroupItemsLayout.ThreeRows ? 3 : 1;
            Label caption = new Label { Text = Text, Dock = DockStyle.Bottom, TextAlign = ContentAlignment.MiddleCenter, ForeColor = SystemColors.GrayText, Height = 16 };
            Panel group = new Panel { Dock = DockStyle.Left, BorderStyle = BorderStyle.FixedSingle };
            group.Controls.Add(caption);
            // One tool strip per row; the items run down the rows first, then on to the next column.
            ToolStrip[] strips = new ToolStrip[rows];
            for (int row = rows - 1; row >= 0; row--)
            {
                strips[row] = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, RenderMode = ToolStripRenderMode.System, CanOverflow = false };
                group.Controls.Add(strips[row]);
            }
            int index = 0;
            foreach (BarItemLink link in ItemLinks)
            {
                ToolStripItem view = link.Item.CreateView(rows == 1);
                if (view != null)
                {
                    strips[index % rows].Items.Add(view);
                    index++;
                }
            }
            // The group grows with its items (captions may change later, e.g. a client's name).
            Action fit = () =>
            {
                int width = Math.Max(strips.Max(s => s.PreferredSize.Width), TextRenderer.MeasureText(Text ?? string.Empty, caption.Font).Width) + 8;
                if (group.Width != width)
                {
                    group.Width = width;
                }
            };
            foreach (ToolStrip strip in strips)
            {
                strip.ItemAdded += (s, e) => fit();
                strip.LayoutCompleted += (s, e) => fit();
            }
            fit();
            return group;
        }
    }

    public class RibbonPageGroupCollection : List<RibbonPageGroup>
    {
    }

    public class RibbonPage : Component
    {
        public string Name { get; set; }

        public string Text { get; set; }

        public RibbonPageGroupCollection Groups { get; } = new RibbonPageGroupCollection();
    }

    public class RibbonPageCollection : List<RibbonPage>
    {
    }

    public class RibbonQuickAccessToolbar
    {
        public bool ShowCustomizeItem { get; set; } = true;
    }

    /// <summary>The ribbon: one tab per page, the groups of a page side by side.</summary>
    public class RibbonControl : UserControl, ISupportInitialize
    {
        private readonly TabControl _Tabs;
        private int _InitCount;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            _Tabs = new TabControl { Dock = DockStyle.Fill };
            Controls.Add(_Tabs);
        }

        public BarItem ExpandCollapseItem { get; } = new BarItem { Name = "ExpandCollapseItem" };

        public BarItem SearchEditItem { get; } = new BarItem { Name = "SearchEditItem" };

        public BarItems Items { get; } = new BarItems();

        public int MaxItemId { get; set; }

        public RibbonPageCollection Pages { get; } = new RibbonPageCollection();

        public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();

        public DefaultBoolean ShowApplicationButton { get; set; }

        public bool ShowToolbarCustomizeItem { get; set; }

        public RibbonStatusBar StatusBar { get; set; }

        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();

        public void BeginInit()
        {
            _InitCount++;
        }

        public void EndInit()
        {
            if (--_InitCount == 0)
            {
                BuildPages();
            }
        }

        /// <summary>Builds the tabs from the pages (done at EndInit).</summary>
        public void BuildPages()
        {
            // Tabs are built only here, on the last EndInit or an explicit call, and always from
            // scratch. Pages, groups or links changed afterwards stay off screen until BuildPages
            // runs again, whereas the DevExpress ribbon shows such changes at once.
            _Tabs.TabPages.Clear();
            foreach (RibbonPage page in Pages)
            {
                TabPage tab = new TabPage(page.Text) { Name = page.Name, BackColor = SystemColors.Control };
                foreach (RibbonPageGroup group in Enumerable.Reverse(page.Groups))
                {
                    tab.Controls.Add(group.CreateView());
                }
                _Tabs.TabPages.Add(tab);
            }
        }
    }

    public class RibbonStatusBar : StatusStrip
    {
        public RibbonControl Ribbon { get; set; }
    }

    public class RibbonForm : Form
    {
        /// <summary>
        /// Setting Ribbon or StatusBar here only stores the reference. DevExpress's RibbonForm
        /// draws its ribbon into the title bar, while this plain Form shows the ribbon only if it
        /// is added to Controls.
        /// </summary>
        public RibbonControl Ribbon { get; set; }

        public RibbonStatusBar StatusBar { get; set; }
    }
}
