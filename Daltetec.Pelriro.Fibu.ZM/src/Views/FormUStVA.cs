/*
 * Shows one comparison data set in a read-only grid and lets the user export it or preview it for
 * printing. The caller passes the data to the constructor and sets Mandantname and Zeitraum before
 * the form loads. The Load handler binds the grid, renames and formats the known sum columns, and
 * builds one printable link over the grid with a drawn report header. The export buttons ask for a
 * path through a shared save dialog. Text and CSV are written from the grid view, while xlsx and
 * the preview use the printable link built at load.
 */
using System;
using System.Windows.Forms;
using Daltetec.Pelriro.Sys.Common;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using System.Drawing;
using DevExpress.XtraGrid.Columns;

namespace Daltetec.Pelriro.Fibu.ZM.Views
{
    public class FormUStVA :
        DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private const string FORM_TITLE = "Zusammenfassende Meldung - Ablgeich UStVA";

        /// <summary>
        /// Held until Load so the grid is bound only after InitializeComponent has configured the
        /// view.
        /// </summary>
        private object _dataSource = null;
        /// <summary>
        /// Null until FormUStVA_Load runs. The xlsx export and the print preview both dereference
        /// it, so they depend on Load having run first.
        /// </summary>
        private PrintableComponentLink _printableLink = null;
        /// <summary>
        /// Usable page size of the default page settings, captured at load. The header bricks use
        /// its width so that centred and right-aligned text spans the whole page.
        /// </summary>
        private SizeF _pageSize;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageFunctions;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupExport;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraBars.BarButtonItem barButtonItemSave;
        private DevExpress.XtraBars.PopupMenu popupMenuExport;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportTxt;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportCsv;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportXlsx;
        private DevExpress.XtraBars.BarButtonItem barButtonItemPrintPreview;
        private DevExpress.XtraEditors.XtraSaveFileDialog xtraSaveFileDialogMain;
        private DevExpress.XtraGrid.GridControl gridControlMain;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewMain;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupInfo;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditMandantname;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditZeitraum;
        private DevExpress.XtraBars.BarStaticItem barStaticItemMandant;
        private DevExpress.XtraBars.BarStaticItem barStaticItemZeitraum;
        private DevExpress.XtraBars.BarStaticItem barStaticItemMandantValue;
        private DevExpress.XtraBars.BarStaticItem barStaticItemZeitraumValue;

        public FormUStVA(object dataSource)
        {
            InitializeComponent();

            _dataSource = dataSource;
        }

        /// <summary>
        /// Read both on Load and when the report header is drawn, so it must be set before the form
        /// is shown. A null value shows as an empty caption and adds nothing after "Mandant: ".
        /// </summary>
        internal string Mandantname { get; set; }
        internal string Zeitraum { get; set; }

        /// <summary>
        /// The caller passes a button caption such as "*.xlsx". Removing "*." leaves "xlsx", which
        /// gives a proposed name of ZM_UStVA_ plus today's date in yyyy-MM-dd form plus ".xlsx".
        /// Returns an empty string when the dialog is not confirmed with OK, and every caller stops
        /// on that.
        /// </summary>
        private string GetExportPath(string fileExt)
        {
            xtraSaveFileDialogMain.Title = "Ausgabeprotokoll für Ablgeich der ZM mit UStVA";
            xtraSaveFileDialogMain.FileName = "ZM_UStVA_" + DateTime.Today.ToString("yyyy-MM-dd") + '.' + fileExt.Replace("*.", "");
            if (xtraSaveFileDialogMain.ShowDialog() != DialogResult.OK)
            {
                return "";
            }
            return xtraSaveFileDialogMain.FileName;
        }

        /// <summary>
        /// Columns exist only after the data source has been assigned, so this must run after
        /// binding. The three sum fields get German captions and two-decimal currency format. Any
        /// other field keeps its field name as its caption.
        /// </summary>
        private void FormatGridView()
        {
            foreach (GridColumn column in gridViewMain.Columns)
            {
                switch (column.FieldName)
                {
                    case "SummeDifferenz":
                        column.Caption = "Differenz";
                        column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                        column.DisplayFormat.FormatString = "C2";
                        break;

                    case "SummeZM":
                        column.Caption = "Summe ZM";
                        column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                        column.DisplayFormat.FormatString = "C2";
                        break;

                    case "SummeUStVA":
                        column.Caption = "Summe UStVA";
                        column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                        column.DisplayFormat.FormatString = "C2";
                        break;

                    default:
                        column.Caption = column.FieldName;
                        break;
                }
            }
        }

        private void FormUStVA_Load(object sender, EventArgs e)
        {
            Text = FORM_TITLE;
            Icon = Daltetec.Pelriro.Sys.Common.Resources.ResourceManager.GetIcon(Daltetec.Pelriro.Sys.Common.Resources.ImageConst.Print_16x16, Daltetec.Pelriro.Sys.Common.Resources.IconSize.Icon_32x32);

            barStaticItemMandantValue.Caption = Mandantname;
            barStaticItemZeitraumValue.Caption = Zeitraum;

            gridControlMain.DataSource = _dataSource;

            FormatGridView();

            // A new printing system gives the default page settings for the header width.
            // CreateDocument builds the document here, after the grid is bound and formatted;
            // the xlsx export and the preview rebuild it so it reflects the current grid view.
            PrintingSystem ps = new PrintingSystem();
            _pageSize = ps.PageSettings.UsablePageSize;
            _printableLink = new PrintableComponentLink(ps);
            _printableLink.Component = gridControlMain;
            _printableLink.CreateReportHeaderArea += printableComponentLink_CreateReportHeaderArea;
            _printableLink.CreateDocument();
        }

        /// <summary>
        /// Only cells of SummeDifferenz are coloured, based on the row's own difference value. A
        /// nonzero difference gets a light red background and exactly zero gets a light green one.
        /// The cast unboxes, so the column must hold decimal values.
        /// </summary>
        private void gridViewMain_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.GridView gw = (DevExpress.XtraGrid.Views.Grid.GridView)sender;
            if (e.Column.FieldName == "SummeDifferenz")
            {
                if ((decimal)gw.GetRowCellValue(e.RowHandle, gw.Columns["SummeDifferenz"]) != 0)
                {
                    e.Appearance.BackColor = Color.FromArgb(255, 232, 232);
                }
                else
                {
                    e.Appearance.BackColor = Color.FromArgb(222, 250, 217);
                }
            }
        }

        private void barButtonItemExportTxt_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string path = GetExportPath(barButtonItemExportTxt.Caption);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            gridViewMain.ExportToText(path);
        }

        private void barButtonItemExportCsv_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string path = GetExportPath(barButtonItemExportCsv.Caption);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            gridViewMain.ExportToCsv(path);
        }

        /// <summary>
        /// Unlike the text and CSV buttons, this exports through the printable link rather than the
        /// grid view, so it rebuilds the link's document from the current grid view first.
        /// </summary>
        private void barButtonItemExportXlsx_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            string path = GetExportPath(barButtonItemExportXlsx.Caption);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            _printableLink.CreateDocument();
            _printableLink.ExportToXlsx(path);
        }

        private void barButtonItemPrintPreview_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            _printableLink.CreateDocument();
            _printableLink.ShowPreviewDialog();
        }

        /// <summary>
        /// Draws the header as a vertical stack of full-width rectangles: the title from y 0 to 50,
        /// the print date and time right-aligned from 50 to 70, the client from 70 to 90, and the
        /// period from 90 to 130. Changing a height means shifting the rectangles below it.
        /// </summary>
        private void printableComponentLink_CreateReportHeaderArea(object sender, CreateAreaEventArgs e)
        {
            TextBrick brick = e.Graph.DrawString(
                "Abgleich ZM mit UStVA",
                Color.Black,
                new RectangleF(0, 0, _pageSize.Width, 50),
                BorderSide.None);
            brick.Font = new System.Drawing.Font("Arial", 16);
            brick.StringFormat = new BrickStringFormat(StringAlignment.Center);

            PageInfoBrick brick2 = e.Graph.DrawPageInfo(
                PageInfo.DateTime,
                "",
                Color.Black,
                new RectangleF(0, 50, _pageSize.Width, 20),
                BorderSide.None);
            brick2.Font = new System.Drawing.Font("Arial", 10);
            brick2.StringFormat = new BrickStringFormat(StringAlignment.Far);

            TextBrick brick3 = e.Graph.DrawString(
                "Mandant: " + Mandantname,
                Color.Black,
                new RectangleF(0, 70, _pageSize.Width, 20),
                BorderSide.None);
            brick3.Font = new System.Drawing.Font("Arial", 10);
            brick3.StringFormat = new BrickStringFormat(StringAlignment.Near);

            TextBrick brick4 = e.Graph.DrawString(
                "Zeitraum: " + Zeitraum,
                Color.Black,
                new RectangleF(0, 90, _pageSize.Width, 40),
                BorderSide.None);
            brick4.Font = new System.Drawing.Font("Arial", 10);
            brick4.StringFormat = new BrickStringFormat(StringAlignment.Near);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && _printableLink != null)
            {
                IDisposable printingSystem = _printableLink.PrintingSystem;
                _printableLink.Dispose();
                if (printingSystem != null)
                {
                    printingSystem.Dispose();
                }
                _printableLink = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a single ribbon page. Its Export group holds one drop-down Save button whose
        /// popup lists the txt, csv and xlsx exports and the preview, and its Info group holds the
        /// client and period labels in two rows. The export buttons' captions double as the file
        /// extension source for GetExportPath, so editing a caption changes the proposed file name.
        /// The grid view is read-only and has its custom cell drawing and the form's Load handler
        /// attached here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuperToolTip superToolTipSave = new SuperToolTip();
            ToolTipTitleItem toolTipTitleItemSave = new ToolTipTitleItem();
            ToolTipItem toolTipItemSave = new ToolTipItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUStVA));
            ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            barButtonItemSave = new DevExpress.XtraBars.BarButtonItem();
            popupMenuExport = new DevExpress.XtraBars.PopupMenu(components);
            barButtonItemExportTxt = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemExportCsv = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemExportXlsx = new DevExpress.XtraBars.BarButtonItem();
            barButtonItemPrintPreview = new DevExpress.XtraBars.BarButtonItem();
            barStaticItemMandant = new DevExpress.XtraBars.BarStaticItem();
            barStaticItemZeitraum = new DevExpress.XtraBars.BarStaticItem();
            barStaticItemMandantValue = new DevExpress.XtraBars.BarStaticItem();
            barStaticItemZeitraumValue = new DevExpress.XtraBars.BarStaticItem();
            ribbonPageFunctions = new DevExpress.XtraBars.Ribbon.RibbonPage();
            ribbonPageGroupExport = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            ribbonPageGroupInfo = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            repositoryItemMemoEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            repositoryItemTextEditMandantname = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            repositoryItemLookUpEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            repositoryItemTextEditZeitraum = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            xtraSaveFileDialogMain = new DevExpress.XtraEditors.XtraSaveFileDialog(components);
            gridControlMain = new DevExpress.XtraGrid.GridControl();
            gridViewMain = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)ribbon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)popupMenuExport).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemMemoEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEditMandantname).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemLookUpEdit1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEditZeitraum).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridControlMain).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gridViewMain).BeginInit();
            SuspendLayout();
            // 
            // ribbon
            // 
            ribbon.ExpandCollapseItem.Id = 0;
            ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                ribbon.ExpandCollapseItem,
                ribbon.SearchEditItem,
                barButtonItemSave,
                barButtonItemExportCsv,
                barButtonItemExportTxt,
                barButtonItemExportXlsx,
                barButtonItemPrintPreview,
                barStaticItemMandant,
                barStaticItemZeitraum,
                barStaticItemMandantValue,
                barStaticItemZeitraumValue});
            ribbon.Location = new Point(0, 0);
            ribbon.MaxItemId = 29;
            ribbon.Name = "ribbon";
            ribbon.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
                ribbonPageFunctions});
            ribbon.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                repositoryItemTextEdit1,
                repositoryItemTextEdit2,
                repositoryItemMemoEdit1,
                repositoryItemTextEditMandantname,
                repositoryItemLookUpEdit1,
                repositoryItemTextEditZeitraum});
            ribbon.ShowApplicationButton = DefaultBoolean.False;
            ribbon.ShowToolbarCustomizeItem = false;
            ribbon.Size = new Size(496, 158);
            ribbon.StatusBar = ribbonStatusBar;
            ribbon.Toolbar.ShowCustomizeItem = false;
            // 
            // barButtonItemSave
            // 
            barButtonItemSave.ActAsDropDown = true;
            barButtonItemSave.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
            barButtonItemSave.Caption = "Speichern";
            barButtonItemSave.DropDownControl = popupMenuExport;
            barButtonItemSave.Id = 1;
            barButtonItemSave.ImageOptions.Image = (Image)resources.GetObject("barButtonItemSave.ImageOptions.Image");
            barButtonItemSave.ImageOptions.LargeImage = (Image)resources.GetObject("barButtonItemSave.ImageOptions.LargeImage");
            barButtonItemSave.Name = "barButtonItemSave";
            toolTipTitleItemSave.Text = "Information";
            toolTipItemSave.LeftIndent = 6;
            toolTipItemSave.Text = "Exportiert die aktuelle Ansicht in das gewünschte Format";
            superToolTipSave.Items.Add(toolTipTitleItemSave);
            superToolTipSave.Items.Add(toolTipItemSave);
            barButtonItemSave.SuperTip = superToolTipSave;
            // 
            // popupMenuExport
            // 
            popupMenuExport.ItemLinks.Add(barButtonItemExportTxt);
            popupMenuExport.ItemLinks.Add(barButtonItemExportCsv);
            popupMenuExport.ItemLinks.Add(barButtonItemExportXlsx, true);
            popupMenuExport.ItemLinks.Add(barButtonItemPrintPreview, true);
            popupMenuExport.Name = "popupMenuExport";
            popupMenuExport.Ribbon = ribbon;
            // 
            // barButtonItemExportTxt
            // 
            barButtonItemExportTxt.Caption = "*.txt";
            barButtonItemExportTxt.Id = 3;
            barButtonItemExportTxt.ImageOptions.Image = (Image)resources.GetObject("barButtonItemExportTxt.ImageOptions.Image");
            barButtonItemExportTxt.ImageOptions.LargeImage = (Image)resources.GetObject("barButtonItemExportTxt.ImageOptions.LargeImage");
            barButtonItemExportTxt.Name = "barButtonItemExportTxt";
            barButtonItemExportTxt.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barButtonItemExportTxt_ItemClick);
            // 
            // barButtonItemExportCsv
            // 
            barButtonItemExportCsv.Caption = "*.csv";
            barButtonItemExportCsv.Id = 2;
            barButtonItemExportCsv.ImageOptions.Image = (Image)resources.GetObject("barButtonItemExportCsv.ImageOptions.Image");
            barButtonItemExportCsv.ImageOptions.LargeImage = (Image)resources.GetObject("barButtonItemExportCsv.ImageOptions.LargeImage");
            barButtonItemExportCsv.Name = "barButtonItemExportCsv";
            barButtonItemExportCsv.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barButtonItemExportCsv_ItemClick);
            // 
            // barButtonItemExportXlsx
            // 
            barButtonItemExportXlsx.Caption = "*.xlsx";
            barButtonItemExportXlsx.Id = 4;
            barButtonItemExportXlsx.ImageOptions.Image = (Image)resources.GetObject("barButtonItemExportXlsx.ImageOptions.Image");
            barButtonItemExportXlsx.ImageOptions.LargeImage = (Image)resources.GetObject("barButtonItemExportXlsx.ImageOptions.LargeImage");
            barButtonItemExportXlsx.Name = "barButtonItemExportXlsx";
            barButtonItemExportXlsx.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barButtonItemExportXlsx_ItemClick);
            // 
            // barButtonItemPrintPreview
            // 
            barButtonItemPrintPreview.Caption = "Druckvorschau";
            barButtonItemPrintPreview.Id = 5;
            barButtonItemPrintPreview.ImageOptions.Image = (Image)resources.GetObject("barButtonItemPrintPreview.ImageOptions.Image");
            barButtonItemPrintPreview.ImageOptions.LargeImage = (Image)resources.GetObject("barButtonItemPrintPreview.ImageOptions.LargeImage");
            barButtonItemPrintPreview.Name = "barButtonItemPrintPreview";
            barButtonItemPrintPreview.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barButtonItemPrintPreview_ItemClick);
            // 
            // barStaticItemMandant
            // 
            barStaticItemMandant.Caption = "Mandant:";
            barStaticItemMandant.Id = 25;
            barStaticItemMandant.Name = "barStaticItemMandant";
            // 
            // barStaticItemZeitraum
            // 
            barStaticItemZeitraum.Caption = "Zeitraum:";
            barStaticItemZeitraum.Id = 26;
            barStaticItemZeitraum.Name = "barStaticItemZeitraum";
            // 
            // barStaticItemMandantValue
            // 
            barStaticItemMandantValue.Caption = "-";
            barStaticItemMandantValue.Id = 27;
            barStaticItemMandantValue.Name = "barStaticItemMandantValue";
            // 
            // barStaticItemZeitraumValue
            // 
            barStaticItemZeitraumValue.Caption = "-";
            barStaticItemZeitraumValue.Id = 28;
            barStaticItemZeitraumValue.Name = "barStaticItemZeitraumValue";
            // 
            // ribbonPageFunctions
            // 
            ribbonPageFunctions.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
                ribbonPageGroupExport,
                ribbonPageGroupInfo});
            ribbonPageFunctions.Name = "ribbonPageFunctions";
            ribbonPageFunctions.Text = "Funktionen";
            // 
            // ribbonPageGroupExport
            // 
            ribbonPageGroupExport.ItemLinks.Add(barButtonItemSave);
            ribbonPageGroupExport.Name = "ribbonPageGroupExport";
            ribbonPageGroupExport.Text = "Export";
            // 
            // ribbonPageGroupInfo
            // 
            ribbonPageGroupInfo.ItemLinks.Add(barStaticItemMandant);
            ribbonPageGroupInfo.ItemLinks.Add(barStaticItemZeitraum);
            ribbonPageGroupInfo.ItemLinks.Add(barStaticItemMandantValue);
            ribbonPageGroupInfo.ItemLinks.Add(barStaticItemZeitraumValue);
            ribbonPageGroupInfo.ItemsLayout = DevExpress.XtraBars.Ribbon.RibbonPageGroupItemsLayout.TwoRows;
            ribbonPageGroupInfo.Name = "ribbonPageGroupInfo";
            ribbonPageGroupInfo.Text = "Informationen";
            // 
            // repositoryItemTextEdit1
            // 
            repositoryItemTextEdit1.AutoHeight = false;
            repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // repositoryItemTextEdit2
            // 
            repositoryItemTextEdit2.AutoHeight = false;
            repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            // 
            // repositoryItemMemoEdit1
            // 
            repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
            // 
            // repositoryItemTextEditMandantname
            // 
            repositoryItemTextEditMandantname.Name = "repositoryItemTextEditMandantname";
            repositoryItemTextEditMandantname.Padding = new Padding(20, 0, 0, 0);
            repositoryItemTextEditMandantname.ReadOnly = true;
            // 
            // repositoryItemLookUpEdit1
            // 
            repositoryItemLookUpEdit1.AutoHeight = false;
            repositoryItemLookUpEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            repositoryItemLookUpEdit1.Name = "repositoryItemLookUpEdit1";
            // 
            // repositoryItemTextEditZeitraum
            // 
            repositoryItemTextEditZeitraum.Name = "repositoryItemTextEditZeitraum";
            repositoryItemTextEditZeitraum.Padding = new Padding(20, 0, 0, 0);
            repositoryItemTextEditZeitraum.ReadOnly = true;
            // 
            // ribbonStatusBar
            // 
            ribbonStatusBar.Location = new Point(0, 355);
            ribbonStatusBar.Name = "ribbonStatusBar";
            ribbonStatusBar.Ribbon = ribbon;
            ribbonStatusBar.Size = new Size(496, 24);
            // 
            // gridControlMain
            // 
            gridControlMain.Dock = DockStyle.Fill;
            gridControlMain.Location = new Point(0, 158);
            gridControlMain.MainView = gridViewMain;
            gridControlMain.MenuManager = ribbon;
            gridControlMain.Name = "gridControlMain";
            gridControlMain.Size = new Size(496, 197);
            gridControlMain.TabIndex = 2;
            gridControlMain.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                gridViewMain});
            // 
            // gridViewMain
            // 
            gridViewMain.GridControl = gridControlMain;
            gridViewMain.Name = "gridViewMain";
            gridViewMain.OptionsBehavior.Editable = false;
            gridViewMain.OptionsPrint.ExpandAllDetails = true;
            gridViewMain.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(gridViewMain_CustomDrawCell);
            // 
            // FormUStVA
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(496, 379);
            Controls.Add(gridControlMain);
            Controls.Add(ribbonStatusBar);
            Controls.Add(ribbon);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormUStVA";
            Ribbon = ribbon;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            StatusBar = ribbonStatusBar;
            Text = "FormUStVA";
            Load += new EventHandler(FormUStVA_Load);
            ((System.ComponentModel.ISupportInitialize)ribbon).EndInit();
            ((System.ComponentModel.ISupportInitialize)popupMenuExport).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEdit2).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemMemoEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEditMandantname).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemLookUpEdit1).EndInit();
            ((System.ComponentModel.ISupportInitialize)repositoryItemTextEditZeitraum).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridControlMain).EndInit();
            ((System.ComponentModel.ISupportInitialize)gridViewMain).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
