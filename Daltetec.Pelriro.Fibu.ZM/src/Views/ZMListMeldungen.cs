/*
 * Lists the submitted reports either for a whole year or for the single period held by the
 * property broker. SetProperties must run before the grid loads, because PrepareDataSet and the
 * layout handler read the fields it sets. Selecting a row enables a toolbar button. That button,
 * or an edit request on the grid, opens a modal detail window for the row's Id.
 */
using System;
using Basis.Windows.Forms.Browser;
using Daltetec.Pelriro.Fibu.ZM.Data;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace Daltetec.Pelriro.Fibu.ZM.Views
{
    public class ZMListMeldungen : ZMListMeldungenBasis
    {
        private ZMDataBase _DataBase;
        private ZMPropertyBroker _PropertyBroker;
        private int _PersonId;
        private int _Jahr;
        /// <summary>
        /// Selects the mode: 2 lists the whole year, any other value lists the broker's current
        /// period. Only the value 1 also hides the period column.
        /// </summary>
        private int _ListMeldungen;
        private System.ComponentModel.IContainer components;


        public ZMListMeldungen(): base()
        {
            InitializeComponent();
        }

        #region Methoden
        /// <summary>
        /// Stores the data sources and mode, then sets the window title, adds the detail button and
        /// hooks the grid events. Every call adds another button and another pair of handlers.
        /// </summary>
        public void SetProperties(ZMDataBase DataBase, ZMPropertyBroker PropertyBroker, int PersonId, int Jahr, int ListMeldungen)
        {
            _DataBase = DataBase;
            _PropertyBroker = PropertyBroker;
            _PersonId = PersonId;
            _Jahr = Jahr;
            _ListMeldungen = ListMeldungen;

            if (_ListMeldungen == 2)
            {
                this.Text = "Erstellte Meldungen für " + _Jahr.ToString();
            }
            else
            {
                // In period mode the title also names the period text taken from the broker's
                // Zeitraum.
                this.Text = "Erstellte Meldungen für " + ZeitraumProp.MeldeZeitraumText(_PropertyBroker.Zeitraum) + " " + _Jahr.ToString();
            }

            ToolStripButton buttonMeldesaetze = new ToolStripButton();
            buttonMeldesaetze.Image = Tampa.Framework.Resources.ResourceAccess.GetIcon("FolderOpened").ToBitmap();
            buttonMeldesaetze.ToolTipText = "Anzeige Meldesätze";
            buttonMeldesaetze.Text = "Anzeige Meldesätze";
            buttonMeldesaetze.Name = "buttonMeldesaetze";
            // Starts disabled because no row is active yet. The active-row handler switches it on.
            buttonMeldesaetze.Enabled = false;
            buttonMeldesaetze.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            buttonMeldesaetze.Click += new System.EventHandler(buttonMeldesaetze_Click);
            ctlToolStrip.Items.Add(buttonMeldesaetze);

            dataGridView1.InitializeLayout += new EventHandler<InitializeLayoutEventArgs>(dataGridView1_InitializeLayout);

            this.dataGridView1.ActiveRowChanged += new System.EventHandler(this.dataGridView1_ActiveRowChanged);
        }

        private void buttonMeldesaetze_Click(object sender, EventArgs e)
        {
            ShowListMeldungenDetails(dataGridView1.ActiveRow);
        }

        private void dataGridView1_ActiveRowChanged(object sender, EventArgs e)
        {
            if (dataGridView1.ActiveRow != null)
            {
                // Finds the button through the Name given to it in SetProperties.
                this.ctlToolStrip.Items["buttonMeldesaetze"].Enabled = true;
            }
            else
            {
                this.ctlToolStrip.Items["buttonMeldesaetze"].Enabled = false;
            }
        }


        private void dataGridView1_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // The date/time column is always hidden, but its value is still read when the detail
            // window title is built.
            e.Bands[0].Columns["Meldedatum/-uhrzeit"].Visible = false;

            if (_ListMeldungen == 1)
                e.Bands[0].Columns["Meldezeitraum"].Visible = false;

            // Hides the two extra columns unless MeldeZeitraum 2 applies. In period mode this is
            // read from the broker. In year mode it depends on the database check for 2.
            if ((_PropertyBroker.MeldeZeitraum != 2 && _ListMeldungen == 1) ||
                (!_DataBase.CheckMeldeZeitraum(2, -1) && _ListMeldungen == 2))

            {
                e.Bands[0].Columns["monatliche Abgabe § 18a Abs. UStG"].Visible = false;
                e.Bands[0].Columns["Ausgabe Sonstige Leistungen"].Visible = false;
            }
        }

        /// <summary>
        /// Year mode loads every report. Any other mode filters by the broker's Zeitraum.
        /// </summary>
        override protected DataSet PrepareDataSet()
        {
            if (_ListMeldungen == 2)
            {
                return _DataBase.ListMeldungen();
            }
            else
            {
                return _DataBase.ListMeldungen(_PropertyBroker.Zeitraum);
            }
        }

        override protected void ShowEditDialog(Boolean newSet)
        {
            // Ignores newSet, so an edit request only opens the detail view and never creates a
            // record here.
            ShowListMeldungenDetails(dataGridView1.ActiveRow); 
        }

        private void ShowListMeldungenDetails(DataGridRow activeRow)
        {
            if (activeRow != null)
            {
                Int32 Id = Convert.ToInt32(activeRow.Cells["Id"].Value);

                // Rows whose Id is 0 or negative open nothing.
                if (Id > 0)
                {
                    String strFenstertitel = (String)activeRow.Cells["Meldezeitraum"].Value;
                    // The title joins period, hidden date/time and report text with commas, for
                    // example "period, date, report".
                    strFenstertitel = strFenstertitel + ", " + (String)activeRow.Cells["Meldedatum/-uhrzeit"].Value + ", " + (String)activeRow.Cells["Meldung"].Value;

                    ZMListMeldungenDetail ListMeldungenDetail = new ZMListMeldungenDetail();
                    ListMeldungenDetail.SetProperties(_DataBase, Id, strFenstertitel);
                    // Grid data is loaded before the modal dialog is shown, so the window opens
                    // already filled.
                    ListMeldungenDetail.InitializeGridData();
                    ListMeldungenDetail.ShowDialog();
                    ListMeldungenDetail.Dispose();
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ShowCaption = true;
            this.dataGridView1.Size = new System.Drawing.Size(567, 416);
            // 
            // ZMListMeldungen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(567, 445);
            this.Name = "ZMListMeldungen";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
