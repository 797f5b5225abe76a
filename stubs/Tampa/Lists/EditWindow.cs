// Stand-in for the host's edit views (Tampa.Framework.Library.UI BaseEditView) and the window a list
// work item shows them in: a toolbar with save, navigation, preview and close, made from the work
// item's WindowSmartPartInfo (title, boxes, modality, further form properties in Keys).
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Commands;
using Tampa.Framework.Library.Workspaces;
using Tampa.Lists.Base;
using ResourceAccess = Tampa.Framework.Resources.ResourceAccess;

namespace Tampa.Framework.Library.UI
{
    /// <summary>Base of the views that edit one row of a list.</summary>
    public class BaseEditView : UserControl
    {
    }

    internal class EditWindow : Form
    {
        private static readonly string[][] Buttons =
        {
            new[] { "View_Save", "Speichern" },
            new[] { "View_NavigateFirst", "Erster" },
            new[] { "View_NavigatePrevious", "Vorheriger" },
            new[] { "View_NavigateNext", "Nächster" },
            new[] { "View_NavigateLast", "Letzter" },
            new[] { "View_Preview", "Vorschau" },
            new[] { "View_Close", "Schließen" }
        };

        private readonly ListWorkItemBase _WorkItem;
        private readonly BaseEditView _View;
        private readonly WindowSmartPartInfo _Info;
        private readonly List<KeyValuePair<Command, EventHandler>> _Handlers = new List<KeyValuePair<Command, EventHandler>>();

        internal EditWindow(ListWorkItemBase workItem, BaseEditView view, WindowSmartPartInfo info, DataRow row)
        {
            _WorkItem = workItem;
            _View = view;
            _Info = info;
            Row = row;
            Text = info.Title;
            MinimizeBox = info.MinimizeBox;
            MaximizeBox = info.MaximizeBox;
            ShowInTaskbar = false;

            ToolStrip toolStrip = new ToolStrip();
            foreach (string[] button in Buttons)
            {
                Command command = workItem.Commands[button[0]];
                ToolStripButton item = new ToolStripButton(button[1], ResourceAccess.GetIcon(button[0]).ToBitmap()) { Name = button[0], DisplayStyle = ToolStripItemDisplayStyle.Text };
                item.Click += delegate { command.Execute(); };
                EventHandler changed = delegate { ApplyStatus(item, command); };
                command.Changed += changed;
                _Handlers.Add(new KeyValuePair<Command, EventHandler>(command, changed));
                ApplyStatus(item, command);
                toolStrip.Items.Add(item);
                EventHandler execute = ExecuteHandler(button[0]);
                command.ExecuteAction += execute;
                _Handlers.Add(new KeyValuePair<Command, EventHandler>(command, execute));
            }

            view.Dock = DockStyle.Fill;
            ClientSize = new Size(Math.Max(view.Width, toolStrip.PreferredSize.Width + 24), view.Height + toolStrip.PreferredSize.Height);
            Controls.Add(view);
            Controls.Add(toolStrip);

            foreach (KeyValuePair<string, object> key in info.Keys)
            {
                PropertyInfo property = typeof(Form).GetProperty(key.Key);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(this, key.Value, null);
                }
            }
        }

        /// <summary>The list row the view edits; null until a new row is saved.</summary>
        internal DataRow Row { get; set; }

        internal void Present(IWin32Window owner)
        {
            if (_Info.Modal)
            {
                ShowDialog(owner);
            }
            else
            {
                Show(owner);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _WorkItem.ViewReady(_View);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (KeyValuePair<Command, EventHandler> handler in _Handlers)
            {
                handler.Key.Changed -= handler.Value;
                handler.Key.ExecuteAction -= handler.Value;
            }
            Controls.Remove(_View);
            _WorkItem.ViewClosed(_View);
            base.OnFormClosed(e);
        }

        private EventHandler ExecuteHandler(string name)
        {
            switch (name)
            {
                case "View_Save":
                    return delegate
                    {
                        DataRow row = Row;
                        if (_WorkItem.SaveEdit(_View, ref row))
                        {
                            Row = row;
                        }
                    };
                case "View_Preview":
                    return delegate { _WorkItem.Print(); };
                case "View_Close":
                    return delegate { Close(); };
                default:
                    return delegate { _WorkItem.Navigate(name); };
            }
        }

        private static void ApplyStatus(ToolStripItem item, Command command)
        {
            item.Enabled = command.Status == CommandStatus.Enabled;
            item.Visible = command.Status != CommandStatus.Unavailable;
        }
    }
}
