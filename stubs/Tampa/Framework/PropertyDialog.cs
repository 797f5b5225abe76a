// Stand-in for the host's property dialog: the work item's property pages on tabs; OK persists
// them through the work item (ApplyChanges), Help asks the current page or the work item.
using System;
using System.Drawing;
using System.Windows.Forms;
using Tampa.Framework.Library.WorkItemProperties;
using Tampa.Kernel;

namespace Tampa.Framework.Library.UI
{
    public class PropertyDialog : Form
    {
        private readonly TampaBaseWorkItem _WorkItem;
        private readonly ISupportsProperties _Properties;
        private readonly TabControl _Tabs;
        private bool _Closed;

        public PropertyDialog(TampaBaseWorkItem workItem, ISupportsProperties properties)
        {
            _WorkItem = workItem;
            _Properties = properties;
            Text = "Eigenschaften - " + workItem.SmartPartInfo.Title;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            _Tabs = new TabControl { Dock = DockStyle.Fill };
            Size pageSize = new Size(440, 320);
            foreach (PropertyView page in properties.Pages)
            {
                page.PropertyContainer = page.PropertyContainer ?? workItem.Properties;
                TabPage tab = new TabPage(page.PageKey);
                page.Dock = DockStyle.Fill;
                tab.Controls.Add(page);
                _Tabs.TabPages.Add(tab);
                pageSize = new Size(Math.Max(pageSize.Width, page.Width), Math.Max(pageSize.Height, page.Height));
            }

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button help = new Button { Text = "Hilfe" };
            Button cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK" };
            ok.Click += OnOk;
            help.Click += OnHelp;
            buttons.Controls.AddRange(new Control[] { help, cancel, ok });
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(_Tabs);
            Controls.Add(buttons);
            ClientSize = new Size(pageSize.Width + 16, pageSize.Height + 40 + buttons.Height);
        }

        /// <summary>The page on the selected tab.</summary>
        public PropertyView CurrentPage
        {
            get { return _Tabs.SelectedTab != null && _Tabs.SelectedTab.Controls.Count > 0 ? _Tabs.SelectedTab.Controls[0] as PropertyView : null; }
        }

        /// <summary>Applies the pages unless one has errors; closes with OK.</summary>
        public bool Accept()
        {
            if (_Properties.HasErrors)
            {
                return false;
            }
            _Properties.ApplyChanges();
            CloseProperties(true);
            DialogResult = DialogResult.OK;
            return true;
        }

        private void OnOk(object sender, EventArgs e)
        {
            Accept();
        }

        private void OnHelp(object sender, EventArgs e)
        {
            HelpContext defaultContext = _WorkItem.DefaultHelpContext(false) ?? new HelpContext();
            defaultContext.ParentControl = this;
            ISupportsHelp page = CurrentPage as ISupportsHelp;
            HelpService.ShowHelp(page != null ? page.GetHelpContext(new HelpInformation { ActiveControl = ActiveControl }, defaultContext) : defaultContext);
        }

        /// <summary>Grows the dialog so that every page (scaled by now) shows all its controls.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Size needed = Size.Empty;
            foreach (TabPage tab in _Tabs.TabPages)
            {
                foreach (Control page in tab.Controls)
                {
                    Size extent = Extent(page);
                    needed = new Size(Math.Max(needed.Width, extent.Width - tab.ClientSize.Width), Math.Max(needed.Height, extent.Height - tab.ClientSize.Height));
                }
            }
            Size = new Size(Size.Width + Math.Max(0, needed.Width + 8), Size.Height + Math.Max(0, needed.Height + 8));
        }

        private static Size Extent(Control control)
        {
            Size extent = Size.Empty;
            foreach (Control child in control.Controls)
            {
                Size inner = child.Dock == DockStyle.Fill ? Extent(child) : new Size(child.Right, child.Bottom);
                extent = new Size(Math.Max(extent.Width, inner.Width), Math.Max(extent.Height, inner.Height));
            }
            return extent;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            CloseProperties(DialogResult == DialogResult.OK);
            base.OnFormClosed(e);
        }

        private void CloseProperties(bool permitted)
        {
            if (_Closed)
            {
                return;
            }
            _Closed = true;
            foreach (TabPage tab in _Tabs.TabPages)
            {
                tab.Controls.Clear();
            }
            _Properties.OnClosed(permitted);
        }
    }
}
