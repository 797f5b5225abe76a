/*
 * List window that shows the results of the plausibility check for the recapitulative statement.
 * The rows are passed to the constructor and handed to the grid through PrepareDataSource. The
 * toolbar is replaced by a single Export drop-down. Its four entries each run a named default
 * command of the grid: CSV, Excel, print preview and print.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Basis.Windows.Forms.Browser;
using Tampa.Kernel.Views;
using Tampa.Tax.Resources;

namespace Daltetec.Pelriro.Fibu.ZM.Elster
{
    public class ZMElsterPlausi : ListWindowBase
    {
        private System.ComponentModel.IContainer components = null;
        private List<ZMElsterPlausiObjekt> _PlausiZM;
        /// <summary>
        /// Anzeige der Plausiprüfung
        /// </summary>
        /// <param name="plausizm"></param>
        public ZMElsterPlausi(List<ZMElsterPlausiObjekt> plausizm)
        {
            // Held for PrepareDataSource, which wraps this list for the grid.
            this._PlausiZM = plausizm;

            this.InitializeComponent();
            // Standard toolbar buttons are switched off, so only the Export drop-down added next
            // is visible.
            this.DisplayedToolstripButtons = DisplayedButtons.None;
            this.ToolStripAnpassen();
            // Set after InitializeComponent, which would otherwise leave "Form1" as the title.
            this.Text = "Anzeige Plausibilitätsprüfung Zusammenfassende Meldung";
        }
        protected override DataGridSourceBase PrepareDataSource()
        {
            // Each call wraps the same list in a new source object.
            return new DataGridSourceObject(this._PlausiZM);
        }
        #region ToolStripstuff
        private void ToolStripAnpassen()
        {
            ToolStripDropDownButton ExportButton = new
                ToolStripDropDownButton("", ResourceAccess.GetIcon("Export").ToBitmap(), null, "Export");
            ExportButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ExportButton.ToolTipText = "Export";
            ExportButton.Name = "buttonExport";
            ExportButton.DropDownDirection = ToolStripDropDownDirection.Default;
            

            ToolStripButton TsButtonCSV = new ToolStripButton();
            TsButtonCSV.Text = "CSV (Austauschformat)";
            TsButtonCSV.Name = "buttonCSV";
            TsButtonCSV.Click += new EventHandler(buttonCSV_Click);

            ToolStripButton TsButtonExcel = new ToolStripButton();
            TsButtonExcel.Text = "Microsoft Office Excel";
            TsButtonExcel.Name = "buttonExcel";
            TsButtonExcel.Click += new EventHandler(buttonExcel_Click);
            

            ToolStripButton TsButtonDrucker = new ToolStripButton();
            TsButtonDrucker.Text = "Druckausgabe auf Standarddrucker";
            TsButtonDrucker.Name = "buttonDruck";
            TsButtonDrucker.Click += new EventHandler(buttonDruck_Click);

            ToolStripButton TsButtonPreview = new ToolStripButton();
            TsButtonPreview.Text = "Druckvorschau";
            TsButtonPreview.Name = "buttonDruckvorschauf";
            TsButtonPreview.Click += new EventHandler(buttonDruckvorschau_Click);


            // Order in the menu: CSV, Excel, separator, print preview, print.
            ExportButton.DropDownItems.AddRange(new ToolStripItem[] { 
                TsButtonCSV
                , TsButtonExcel
                , new ToolStripSeparator()
                , TsButtonPreview
                , TsButtonDrucker
                });

            this.ctlToolStrip.Items.Add(ExportButton);
        }

        /// <summary>
        /// Each handler relies on the grid offering a default command with exactly this name. Find
        /// returns it, and Execute runs it.
        /// </summary>
        private void buttonExcel_Click(object sender, EventArgs e)
        {
            this.dataGridView1.DefaultCommands.Find("Export_Xls").Execute();
        }
        private void buttonCSV_Click(object sender, EventArgs e)
        {
            this.dataGridView1.DefaultCommands.Find("Export_Csv").Execute();
        }
        private void buttonDruck_Click(object sender, EventArgs e)
        {
            this.dataGridView1.DefaultCommands.Find("Export_Printer").Execute();
        }
        private void buttonDruckvorschau_Click(object sender, EventArgs e)
        {
            this.dataGridView1.DefaultCommands.Find("Export_PrintPreview").Execute();
        }
        #endregion

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Form1";
        }
        #region Dispose

        /// <summary>
        /// Disposes the designer container when disposing, then always calls the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
