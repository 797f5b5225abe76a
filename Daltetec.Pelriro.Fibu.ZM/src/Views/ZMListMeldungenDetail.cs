/*
 * Modal window listing the single records of one submitted report. The caller must call
 * SetProperties before InitializeGridData, because PrepareDataSet reads the database and the Id
 * set there.
 */
using System;
using Basis.Windows.Forms.Browser;
using Daltetec.Pelriro.Fibu.ZM.Data;
using System.Windows.Forms;
using System.Data;

namespace Daltetec.Pelriro.Fibu.ZM.Views
{
    public class ZMListMeldungenDetail : ZMListMeldungenBasis
    {
        private ZMDataBase _DataBase;
        /// <summary>
        /// Id of the report row chosen in the report list, used to filter the detail records.
        /// </summary>
        private Int32 _IdZeitraum;
        private System.ComponentModel.IContainer components;


        public ZMListMeldungenDetail()
        {
            InitializeComponent();
        }

        #region Methoden
        public void SetProperties(ZMDataBase DataBase, Int32 IdZeitraum, String Fenstertitel)
        {
            _DataBase = DataBase;
            _IdZeitraum = IdZeitraum;
            this.Text = "Detailansicht: " + Fenstertitel;
        }

        protected override DataSet PrepareDataSet()
        {
            return _DataBase.ListMeldungenDetail(_IdZeitraum);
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
            this.dataGridView1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataGridView1.ShowCaption = true;
            this.dataGridView1.Size = new System.Drawing.Size(506, 268);
            // 
            // ZMListMeldungenDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(509, 299);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ZMListMeldungenDetail";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
