// Stand-in for Basis.Windows.Forms.ChangeMonitoring.ChangeMonitorProvider: an extender component
// that watches the controls given to it (MonitorChanges = true; a container through the input
// controls inside it) and keeps the list of those whose value changed; AfterChangeCountChanged
// tells when that list grows or is cleared.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Basis.Windows.Forms.ChangeMonitoring
{
    [ProvideProperty("MonitorChanges", typeof(Control))]
    public class ChangeMonitorProvider : Component, IExtenderProvider
    {
        private readonly HashSet<Control> _Monitored = new HashSet<Control>();
        private readonly List<Control> _ChangedControls = new List<Control>();

        public event EventHandler AfterChangeCountChanged;

        public ChangeMonitorProvider()
        {
        }

        public ChangeMonitorProvider(IContainer container) : this()
        {
            container?.Add(this);
        }

        public IList<Control> ChangedControls => _ChangedControls;

        public bool CanExtend(object extendee) => extendee is Control;

        public bool GetMonitorChanges(Control control) => _Monitored.Contains(control);

        public void SetMonitorChanges(Control control, bool monitor)
        {
            if (monitor && _Monitored.Add(control))
            {
                Hook(control, true);
            }
            else if (!monitor && _Monitored.Remove(control))
            {
                Hook(control, false);
            }
        }

        /// <summary>Forgets every change seen so far (after saving).</summary>
        public void Reset()
        {
            if (_ChangedControls.Count != 0)
            {
                _ChangedControls.Clear();
                AfterChangeCountChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private readonly Dictionary<Control, Control> _Owners = new Dictionary<Control, Control>();

        /// <summary>Watches the control's value; a container is watched through the input controls inside it.</summary>
        private void Hook(Control control, bool add)
        {
            foreach (Control input in Inputs(control))
            {
                if (add)
                {
                    _Owners[input] = control;
                    Subscribe(input, Control_Changed);
                }
                else
                {
                    _Owners.Remove(input);
                    Unsubscribe(input, Control_Changed);
                }
            }
        }

        private static IEnumerable<Control> Inputs(Control control)
        {
            bool input = control is TextBoxBase || control is ButtonBase || control is ListControl || control is DateTimePicker
                         || control is UpDownBase || control is System.Windows.Forms.DataGridView || control is CheckedListBox;
            if (input || control.Controls.Count == 0)
            {
                return new[] { control };
            }
            return control.Controls.Cast<Control>().SelectMany(Inputs);
        }

        private static void Subscribe(Control control, EventHandler handler)
        {
            switch (control)
            {
                case CheckBox c: c.CheckedChanged += handler; break;
                case RadioButton r: r.CheckedChanged += handler; break;
                case ListControl l: l.SelectedValueChanged += handler; break;
                case DateTimePicker d: d.ValueChanged += handler; break;
                case NumericUpDown n: n.ValueChanged += handler; break;
                case System.Windows.Forms.DataGridView g: g.CellValueChanged += GridHandler(handler); break;
                case ButtonBase _: break;
                default: control.TextChanged += handler; break;
            }
        }

        private static void Unsubscribe(Control control, EventHandler handler)
        {
            switch (control)
            {
                case CheckBox c: c.CheckedChanged -= handler; break;
                case RadioButton r: r.CheckedChanged -= handler; break;
                case ListControl l: l.SelectedValueChanged -= handler; break;
                case DateTimePicker d: d.ValueChanged -= handler; break;
                case NumericUpDown n: n.ValueChanged -= handler; break;
                case System.Windows.Forms.DataGridView g: g.CellValueChanged -= GridHandler(handler); break;
                case ButtonBase _: break;
                default: control.TextChanged -= handler; break;
            }
        }

        private static readonly Dictionary<EventHandler, DataGridViewCellEventHandler> GridHandlers = new Dictionary<EventHandler, DataGridViewCellEventHandler>();

        private static DataGridViewCellEventHandler GridHandler(EventHandler handler)
        {
            DataGridViewCellEventHandler gridHandler;
            if (!GridHandlers.TryGetValue(handler, out gridHandler))
            {
                GridHandlers[handler] = gridHandler = (s, e) => handler(s, e);
            }
            return gridHandler;
        }

        /// <summary>Marks a watched control as changed, for controls whose change has no standard event.</summary>
        public void NotifyChanged(Control control)
        {
            if (!_ChangedControls.Contains(control))
            {
                _ChangedControls.Add(control);
                AfterChangeCountChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Control_Changed(object sender, EventArgs e)
        {
            Control owner;
            NotifyChanged(_Owners.TryGetValue((Control)sender, out owner) ? owner : (Control)sender);
        }
    }
}
