/*
 * Maps WinForms controls to a help file and a topic number, and opens that topic from a compiled
 * help file in the program folder when F1 is pressed or ShowHelp is called. SetHelpFile,
 * SetHelpContextId and SetRequestHelp each store a setting for one control and attach the
 * HelpRequested handler, which passes the request to ShowHelp. ShowHelp uses the stored values, or
 * asks the control itself when it was marked with SetRequestHelp and implements IRequestHelp. If
 * the file is missing, it shows a notice instead.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Daltetec.Pelriro.Utils.Help;

namespace Daltetec.Windows.Forms.CustomControls
{
    /// <summary>
    /// Zeigt zu einem Steuerelement das Thema seiner Hilfedatei (HelpFile.chm im Programmordner) an,
    /// mit F1 oder über ShowHelp. Ein Steuerelement mit RequestHelp, das IRequestHelp umsetzt,
    /// bestimmt Datei und Thema selbst.
    /// </summary>
    public class HelpProvider : Component
    {
        private readonly Dictionary<Control, int> _ContextIds = new Dictionary<Control, int>();
        private readonly Dictionary<Control, HelpFile> _HelpFiles = new Dictionary<Control, HelpFile>();
        private readonly HashSet<Control> _RequestHelp = new HashSet<Control>();

        public HelpProvider(IContainer container)
        {
            // Adding itself to the container ties this component's lifetime to the component
            // container of the form.
            container.Add(this);
        }

        public ContainerControl ContainerControl { get; set; }

        public void SetHelpContextId(Control control, int contextId)
        {
            _ContextIds[control] = contextId;
            Hook(control);
        }

        public void SetHelpFile(Control control, HelpFile helpFile)
        {
            _HelpFiles[control] = helpFile;
            Hook(control);
        }

        public void SetRequestHelp(Control control, bool requestHelp)
        {
            if (requestHelp) _RequestHelp.Add(control);
            else _RequestHelp.Remove(control);
            Hook(control);
        }

        public void ShowHelp(Control control)
        {
            HelpFile helpFile;
            int contextId;
            // The control answers for itself only if both conditions hold. Otherwise the stored
            // values are used, and a control with no entries gets a null help file and topic 0
            // from TryGetValue.
            if (_RequestHelp.Contains(control) && control is IRequestHelp request)
            {
                helpFile = request.HelpFile;
                contextId = request.HelpContextId;
            }
            else
            {
                _HelpFiles.TryGetValue(control, out helpFile);
                _ContextIds.TryGetValue(control, out contextId);
            }

            // The file name is the help file's text plus .chm in the startup folder, e.g. text
            // Fibu gives <startup folder>\Fibu.chm.
            string file = Path.Combine(Application.StartupPath, helpFile + ".chm");
            if (File.Exists(file))
            {
                Help.ShowHelp(control, file, HelpNavigator.TopicId, contextId.ToString());
            }
            else
            {
                MessageBox.Show("Die Hilfe " + helpFile + " (Thema " + contextId + ") ist nicht installiert.", "Hilfe", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void Hook(Control control)
        {
            // Removing before adding leaves exactly one subscription, so calling several Set
            // methods for one control still opens help once per request. Removing a handler that
            // is not attached does nothing.
            control.HelpRequested -= OnHelpRequested;
            control.HelpRequested += OnHelpRequested;
        }

        private void OnHelpRequested(object sender, HelpEventArgs e)
        {
            ShowHelp((Control)sender);
            // Marking the event handled stops WinForms from passing the request on to parent
            // controls.
            e.Handled = true;
        }
    }
}
