// Stand-in for the host's UI extension sites and workspaces (Tampa.Framework.Library.UI /
// .Workspaces): named places in the shell's menu and toolbar, a workspace that shows one control,
// one that shows documents as tabs, and the smart part infos the work items give.
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Tampa.Framework.Library.UI
{
    public class UIExtensionSite
    {
        internal UIExtensionSite(ToolStripItemCollection items, bool isMenu)
        {
            Items = items;
            IsMenu = isMenu;
        }

        public ToolStripItemCollection Items { get; private set; }

        /// <summary>Whether the site is a menu (drop-downs become sub-menus) rather than a toolbar.</summary>
        public bool IsMenu { get; private set; }
    }

    public class UIExtensionSiteCollection
    {
        private readonly Dictionary<string, UIExtensionSite> _Sites = new Dictionary<string, UIExtensionSite>();

        public void RegisterSite(string name, ToolStripItemCollection items, bool isMenu)
        {
            _Sites[name] = new UIExtensionSite(items, isMenu);
        }

        public bool Contains(string name)
        {
            return _Sites.ContainsKey(name);
        }

        public UIExtensionSite this[string name]
        {
            get { return _Sites[name]; }
        }
    }
}

namespace Tampa.Framework.Library.Workspaces
{
    /// <summary>Shows one control at a time, filling a panel.</summary>
    public class DeckWorkspace : Panel, IWorkspace
    {
        public object ActiveSmartPart { get; private set; }

        public void Show(object smartPart)
        {
            Show(smartPart, null);
        }

        public void Show(object smartPart, ISmartPartInfo smartPartInfo)
        {
            Control control = (Control)smartPart;
            if (!Controls.Contains(control))
            {
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
            }
            Activate(smartPart);
        }

        public void Activate(object smartPart)
        {
            Control control = (Control)smartPart;
            control.BringToFront();
            control.Visible = true;
            ActiveSmartPart = smartPart;
        }
    }

    /// <summary>Shows every smart part on a tab of its own, titled from its smart part info.</summary>
    public class TabWorkspace : TabControl, IWorkspace
    {
        public object ActiveSmartPart
        {
            get { return SelectedTab != null && SelectedTab.Controls.Count > 0 ? SelectedTab.Controls[0] : null; }
        }

        public void Show(object smartPart)
        {
            Show(smartPart, null);
        }

        public void Show(object smartPart, ISmartPartInfo smartPartInfo)
        {
            Control control = (Control)smartPart;
            TabPage page = control.Parent as TabPage;
            if (page == null)
            {
                page = new TabPage(smartPartInfo != null ? smartPartInfo.Title : control.Text);
                control.Dock = DockStyle.Fill;
                page.Controls.Add(control);
                TabPages.Add(page);
            }
            SelectedTab = page;
        }

        public void Activate(object smartPart)
        {
            TabPage page = ((Control)smartPart).Parent as TabPage;
            if (page != null)
            {
                SelectedTab = page;
            }
        }
    }

    public class WindowSmartPartInfo : SmartPartInfo
    {
        public WindowSmartPartInfo()
        {
            MinimizeBox = true;
            MaximizeBox = true;
            Keys = new Dictionary<string, object>();
        }

        public bool MinimizeBox { get; set; }

        public bool MaximizeBox { get; set; }

        public bool Modal { get; set; }

        /// <summary>Further properties of the window, by property name (e.g. "StartPosition").</summary>
        public ICollection<KeyValuePair<string, object>> Keys { get; private set; }
    }

    /// <summary>Info of a document shown as a tab.</summary>
    public class ExtendedTabSmartPartInfo : SmartPartInfo
    {
    }
}
