/*
 * A fixed-size 32 by 32 control that shows a check icon for one document: the icon is on when the
 * state is Merken and off for any other state. A click toggles between Merken and NichtVerarbeitet
 * and then raises StateChanged. Setting Zustand from code only swaps the icon and raises no event.
 * Merken is the state that UpdateDocumentList later turns into an assigned entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Resources = Daltetec.Pelriro.Sys.Common.Resources;

namespace Daltetec.Pelriro.Fibu.BelegViewer
{
    internal partial class CheckPicturebox : UserControl
    {
        #region Felder
        /// <summary>
        /// Icons are drawn at 24 by 24 pixels inside the 32 by 32 control.
        /// </summary>
        private const int StdIconSize = 24;
        private DocumentState _Zustand;
        #endregion

        #region Eigenschaften
        /// <summary>
        /// DefaultValue only tells the designer which value need not be serialized; the actual
        /// start value is set in the constructor.
        /// </summary>
        [DefaultValue(DocumentState.NichtVerarbeitet)]
        public DocumentState Zustand
        {
            get { return _Zustand; }
            set
            {
                _Zustand = value;
                // Every assignment reloads the icon, even when the value does not change.
                ChangeZustand(_Zustand);
            }
        }
        #endregion

        #region Initialisierung

        public CheckPicturebox()
        {
            this.InitializeComponent();
            // Minimum and maximum size are equal, so layout and docking cannot resize the control.
            this.SetStyle(ControlStyles.FixedWidth | ControlStyles.FixedHeight, true);
            this.MinimumSize = new Size(32, 32);
            this.MaximumSize = this.MinimumSize;

            // Setting the property instead of the field loads the initial off icon.
            this.Zustand = DocumentState.NichtVerarbeitet;
        }

        /// <summary>
        /// Ein Klick schaltet den Zustand und das Bild um
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // The order matters: state and icon change first, so StateChanged handlers read the
            // new Zustand.
            this.ChangeZustand();
            this.OnStateChanged();
        }

        /// <summary>
        /// Bearbeitung des aktuellen Zustands
        /// </summary>
        private void ChangeZustand()
        {
            // Any state other than Merken, for example Zugeordnet, becomes Merken on click.
            if (this._Zustand == DocumentState.Merken)
            {
                this.Zustand = DocumentState.NichtVerarbeitet;
            }
            else
            {
                this.Zustand = DocumentState.Merken;
            }
        }

        /// <summary>
        /// Bearbeitung des aktuellen Zustands
        /// </summary>
        /// <param name="wert">der zu setzende Zustand</param>
        private void ChangeZustand(DocumentState wert)
        {
            // Each call creates a new bitmap from the resource icon at the standard icon size and
            // disposes the one it replaces.
            Image alt = this.pictureBox1.Image;
            if (wert == DocumentState.Merken)
                this.pictureBox1.Image = Resources.ResourceManager.GetIcon(Resources.ImageConst.CheckOn, new Size(StdIconSize, StdIconSize)).ToBitmap();
            else
                this.pictureBox1.Image = Resources.ResourceManager.GetIcon(Resources.ImageConst.CheckOff, new Size(StdIconSize, StdIconSize)).ToBitmap();
            if (alt != null)
                alt.Dispose();
        }

        /// <summary>
        /// Statusveränderung wird über OnStateChanged als Event weitergegeben
        /// </summary>
        private void OnStateChanged()
        {
            // When no handler is attached, nothing is raised.
            if (this.StateChanged != null)
            {
                this.StateChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Widget Event

        public event EventHandler<EventArgs> StateChanged;
        #endregion
    }
}
