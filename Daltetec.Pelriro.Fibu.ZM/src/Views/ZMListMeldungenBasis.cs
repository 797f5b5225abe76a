/*
 * Builds a list window base whose toolbar holds one export drop-down instead of the inherited
 * standard buttons. Each item of the drop-down runs one of the grid's own default commands, so
 * export and printing work on whatever rows a derived window loads. The constructor first builds
 * the designer layout, then hides the inherited buttons, then adds the drop-down. Derived windows
 * add their own buttons afterwards and supply the data.
 */
using System;
using System.Collections.Generic;
using Basis.Windows.Forms.Browser;
using System.Windows.Forms;
using Tampa.Kernel.Views;

namespace Daltetec.Pelriro.Fibu.ZM.Views
{
    public class ZMListMeldungenBasis : ListWindowBase
    {
        private System.ComponentModel.IContainer components;

        public ZMListMeldungenBasis()
        {
            InitializeComponent();

            // Hides every inherited toolbar button, so the export drop-down added next is the only
            // item until a derived window adds more.
            this.DisplayedToolstripButtons = DisplayedButtons.None;
            ToolStripAnpassen();
        }

        #region Methoden
        private void ToolStripAnpassen()
        {
            // The click handler is null because the drop-down itself does nothing. Only its items
            // act. The name passed here is replaced by the Name set a few lines below.
            ToolStripDropDownButton buttonExport = new ToolStripDropDownButton(String.Empty,
                                                                               Tampa.Framework.Resources.ResourceAccess.GetIcon("Export").ToBitmap(),
                                                                               null,
                                                                               "Export");
            buttonExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            buttonExport.ToolTipText = "Export";
            buttonExport.Name = "buttonExport";
            buttonExport.DropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Default;

            // Each item is wired to a handler that runs the grid command of the matching export
            // kind.
            ToolStripButton buttonCSV_export = new ToolStripButton();
            buttonCSV_export.Text = "CSV (Austauschformat)";
            buttonCSV_export.Name = "buttonCSV";
            buttonCSV_export.Click += new System.EventHandler(this.buttonCSV_Click);
            ToolStripButton buttonExcel_export = new ToolStripButton();
            buttonExcel_export.Text = "Microsoft Office Excel";
            buttonExcel_export.Name = "buttonExcel";
            buttonExcel_export.Click += new System.EventHandler(this.buttonExcel_Click);
            ToolStripButton buttonPrint_export = new ToolStripButton();
            buttonPrint_export.Text = "Druckausgabe auf Standarddrucker";
            buttonPrint_export.Name = "buttonDruck";
            buttonPrint_export.Click += new System.EventHandler(this.buttonDruck_Click);
            ToolStripButton buttonPrintpreview_export = new ToolStripButton();
            buttonPrintpreview_export.Text = "Druckvorschau";
            buttonPrintpreview_export.Name = "buttonDruckvorschauf";
            buttonPrintpreview_export.Click += new System.EventHandler(this.buttonDruckvorschau_Click);



            // The display order differs from the order of creation: the two file exports come
            // first, then a separator, then print preview before direct printing.
            buttonExport.DropDownItems.AddRange(new ToolStripItem[] { buttonCSV_export, 
                                                                      buttonExcel_export, 
                                                                      new ToolStripSeparator(),
                                                                      buttonPrintpreview_export,
                                                                      buttonPrint_export });

            this.ctlToolStrip.Items.Add(buttonExport);
        }

        /// <summary>
        /// Looks the command up by its key in the grid's default command set and runs it at once.
        /// The key strings in these four handlers must match the names of those commands.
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

        /// <summary>
        /// Releases the designer container before the base form cleans up its own resources.
        /// </summary>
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
            // 
            // ZMListMeldungenBasis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(567, 520);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "ZMListMeldungenBasis";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
