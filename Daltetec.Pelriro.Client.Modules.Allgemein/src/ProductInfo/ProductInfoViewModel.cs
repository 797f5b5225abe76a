/*
 * Builds and switches the documents shown in the product-information pane. Setup runs through the
 * task queue. On the UI thread it resolves the data folder and the release-notes file for the
 * running version, builds the release-notes and feed documents, and picks the first view.
 * RssDocument returns the document for the current view; it builds the overview, update and notice
 * documents on first use and then keeps them. Setting CurrentDocumentType raises change notices
 * for both properties, so a bound view reloads. Links in the overview load a chosen release-notes
 * file and switch back to that view.
 */
namespace Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo
{
    using Microsoft.Practices.ServiceLocation;

    using Daltetec.Framework.Client.Core.Infrastructure;
    using Daltetec.Framework.Client.Core.UIControls;
    using Daltetec.Framework.Shared.Core;
    using Daltetec.Framework.Shared.Core.BasicServices;
    using Daltetec.Framework.Shared.Core.SharedFunctions;
    using Daltetec.Pelriro.Client.Core.GlobalCmcs;
    using Daltetec.Pelriro.Client.Core.Infrastructure;
    using Daltetec.Pelriro.Client.Legacy.Common.Helpers;
    using Daltetec.Pelriro.Client.Modules.Startup;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Navigation;

    using ErrorEventArgs = Daltetec.Framework.Shared.Core.ErrorEventArgs;
    using Image = System.Windows.Controls.Image;

    /// <summary>
    /// ViewModel für den Inhalt des ProductInfoView.
    /// </summary>
    public class ProductInfoViewModel : TitledViewModelBase, IBusyItem, ISetupTeardown, IDisposable

    {
        /// <summary>
        /// Pack URI of the warning icon in the Views assembly. CreateWarningImage loads it into a
        /// new bitmap on every call.
        /// </summary>
        private static readonly Uri _WarningImageUri = new Uri("pack://application:,,,/Daltetec.Pelriro.Client.Modules.Allgemein.Views" + ";component/ProductInfo/Resources/warnung.png", UriKind.Absolute);
        /// <summary>
        /// Full path of the release-notes file for the running version. Setup sets it, and
        /// InitializeAndSelectDocument reads it the first time the release-notes document is built.
        /// </summary>
        private string _CurrentProductInfoFilePath = string.Empty;
        private string _InternalFile = string.Empty;
        /// <summary>
        /// Absolute folder holding the release-notes files. Setup sets it; CreateOverview and
        /// Hyperlink_RequestNavigate depend on it and fail while it is still null.
        /// </summary>
        private string _ProductInfoPath;
        /// <summary>
        /// Each cached document stays in place once built; nothing in this class clears it, except
        /// that an overview link click replaces the release-notes document.
        /// </summary>
        private FlowDocument _RssDocument;
        private FlowDocument _ProductInfoDocument;
        private FlowDocument _OverviewDocument;
        private FlowDocument _UpdateInfoDocument;
        private FlowDocument _ImportantNoticesDocument;
        private bool _HasSystemRequirementsWarning;
        /// <summary>
        /// Filled through the out parameter of UpdateInfo.HasSystemRequirementsWarning and later
        /// turned into the body of the notices page.
        /// </summary>
        private string _SystemRequirementsWarningMessage = string.Empty;
        private ISettingCmc _SettingCmc;
        private IProduktinformationCmc _RssFeedContentProvider;
        private RssFeedFlowDocumentProvider _RssFeedFlowDocumentProvider;
        /// <summary>
        /// Selected view. Its setter is the only place that raises the RssDocument change notice.
        /// </summary>
        private FlowDocumentType _CurrentDocumentType;
        private bool _IsBusy;
        private bool _IsSetupTeardownDisposed;
        private ITaskQueue _TaskQueue;

        /// <summary>
        /// Only stores the dependencies. No document is built until Setup runs.
        /// </summary>
        public ProductInfoViewModel(IServiceLocator serviceLocator, IProduktinformationCmc rssFeedContentProvider, ISettingCmc settingCmc, RssFeedFlowDocumentProvider rssFeedFlowDocumentProvider)
            : base(serviceLocator)
        {
            this._SettingCmc = settingCmc;
            this._RssFeedContentProvider = rssFeedContentProvider;
            this._RssFeedFlowDocumentProvider = rssFeedFlowDocumentProvider;
        }

///<summary>
        /// Fehlendende Dokumente/Dokumenttypen werden generiert
        /// Nötige Parameter zur Ermittlung der verfügbaren Dokumente in die CMCs/ViewModels laden.
        /// Dokumenttyp wird entsprechend des Unterschieds zw. dem eingebetteten und dem letzten dem Anwender präsentierten Produktinformationen ermittelt. 
        /// </summary>
        private void InitializeAndSelectDocument()
        {
            // The null checks keep the release-notes and feed documents from being rebuilt when
            // setup runs again. The update flag and the warning are still evaluated on every run.
            if (this._ProductInfoDocument == null)

            {
                ServiceLocator.VerifyAccess();

                this._ProductInfoDocument = this._RssFeedFlowDocumentProvider.GetFlowDocumentPerProductInfo(this._CurrentProductInfoFilePath);
            }

            if (this._RssDocument == null)
            {
                ServiceLocator.VerifyAccess();

                // The feed document gets the last item the user saw, so the provider can compare
                // it with the current feed.
                this._RssDocument = this._RssFeedFlowDocumentProvider.GetFlowDocumentPerRssFeed(this._RssFeedContentProvider.GetRssFeed(), this._RssFeedContentProvider.GetLastSeenFeedItem());
            }

            // The update flag is written to the content provider before the selection below, which
            // reads it back from there.
            this._RssFeedContentProvider.UpdateAvailable = this.ServiceLocator.GetInstance<UpdateInfo>().UpdatesAvailable();
            this.HasSystemRequirementsWarning = UpdateInfo.HasSystemRequirementsWarning(out this._SystemRequirementsWarningMessage);

            // Priority order: system-requirement warning, pending update, newer feed items, newer
            // release notes, then the feed, or the release notes if no feed document could be
            // built. For example, with a pending update and newer feed items but no warning, the
            // update view is chosen.
            if (HasSystemRequirementsWarning)
            {
                CurrentDocumentType = FlowDocumentType.WichtigeHinweise;
            }

            else
            {
                if (this._RssFeedContentProvider.UpdateAvailable)
                    this.CurrentDocumentType = FlowDocumentType.UpdateInfo;

                else if (this._RssFeedContentProvider.NewerFeedItemsFound())
                    this.CurrentDocumentType = FlowDocumentType.RssFeed;

                else if (this._RssFeedContentProvider.NewerProductInfoFound())
                    this.CurrentDocumentType = FlowDocumentType.Produktinformation;

                else if (this._RssDocument == null)
                    this.CurrentDocumentType = FlowDocumentType.Produktinformation;

                else
                    this.CurrentDocumentType = FlowDocumentType.RssFeed;
            }
        }

///<summary>
        /// Erstellt die Übersicht der im Datenbereich vorhandenen neuen Produktinformationsdateien
        /// </summary>
        private FlowDocument ShowOverview()
        {
            // Wrapper called lazily from the RssDocument getter for the Uebersicht case, so the
            // overview is built at most once per instance.
            ServiceLocator.VerifyAccess();
            FlowDocument doc = CreateOverview();
            return doc;
        }

        /// <summary>
        /// Ermittelt den dateinamen der letzten, dem Anwender ggf schon bekannten Produktinformation
        /// </summary>
        private string GetFileLastestVersion()
        {
            string result = string.Empty;
            // The file name comes from the first six characters of the version string, with "/"
            // replaced by "_", followed by the localized FileEnd suffix. A string like "12/3456"
            // gives "12/345", then "12_345" plus the suffix. The version string must have at least
            // six characters, or Substring throws.
            VersionPoco version = this.ServiceLocator.GetInstance<VersionPoco>();

            string versionInfoFilename = version.ToString(VersionPoco.VersionStringFormat.MainVersionY2).Substring(0, 6).Replace("/", "_");
            result = versionInfoFilename + this.LocalizedResourceProvider.GetString("FileEnd", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources");
            return result;
        }

///<summary>
        /// Ermittelt den Dateiordner unterhalb des allgemeinen Anwendungsdatenordners
        /// </summary>
        /// <param name="internalFileSavePath">Relativer Pfad des Produktinformationsordners</param>
        /// <returns>Vollständiger Pfad des Produktinformationsordners</returns>
        public static string GetProgramDataFolder(string internalFileSavePath)
        {
            // Path.Combine places the relative resource path under the machine-wide application
            // data folder. If the resource path were rooted, Combine would return it unchanged.
            string result = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), internalFileSavePath);
            return result;
        }

///<summary>
        /// Anzeigen einer bekannten Produktinformation beim klick auf die Übersicht
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ServiceLocator.VerifyAccess();
            // The overview builds each link URI as "//" plus the file name, so the name is read
            // back from the URI's host part and combined with the product-info folder.
            string filePath = e.Uri.Host.ToString();
            this._ProductInfoDocument = this._RssFeedFlowDocumentProvider.GetFlowDocumentPerProductInfo(System.IO.Path.Combine(this._ProductInfoPath, filePath));
            // Only overview links call this handler, so the type changes from Uebersicht and the
            // setter raises RssDocument with the newly loaded document.
            this.CurrentDocumentType = FlowDocumentType.Produktinformation;
        }

/// <summary>
        /// Ermittlung der verfügbaren Produktinformationsdateien und erstellt die Übersicht
        /// </summary>
        public FlowDocument CreateOverview()
        {
            FlowDocument doc = new FlowDocument();
            List<FileInfo> ls = new List<FileInfo>();
            // Lists only files whose names end with the localized FileEnd suffix, in the
            // product-info folder. A missing folder makes Directory.GetFiles throw.
            List<string> fileNames = Directory.GetFiles(this._ProductInfoPath, ("*" + this.LocalizedResourceProvider.GetString("FileEnd", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"))).ToList();
            IEnumerable<FileInfo> fileInfos = from f in fileNames select new FileInfo(f);

            // Names are sorted descending so the newest version-named files come first, assuming
            // names sort like versions.
            foreach (FileInfo file in fileInfos.OrderByDescending(f => f.Name))
            {
                ls.Add(file);
            }

            doc.AddParagraph(this.LocalizedResourceProvider.GetString("Overview_Ueberschrift", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), "FeedTitle");

            foreach (FileInfo file in ls)
            {
                Paragraph p = new Paragraph();
                // The link text is the localized prefix plus the file name with its last extension
                // cut off. The name must contain a dot, or Remove would get -1 and throw.
                Run displayFileName = new Run(this.LocalizedResourceProvider.GetString("Overview_Inhalt", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources") + " " + file.Name.Remove(file.Name.LastIndexOf('.')));
                Hyperlink h = new Hyperlink(displayFileName);
                h.NavigateUri = new Uri("//" + file.Name);
                // Each link calls Hyperlink_RequestNavigate directly. The hyperlink needs the
                // document to be shown in a host that raises RequestNavigate.
                h.RequestNavigate += new RequestNavigateEventHandler(this.Hyperlink_RequestNavigate);
                p.Inlines.Add(h);
                doc.Blocks.Add(p);
            }

            return doc;
        }
        public FlowDocument RssDocument
        {
            get
            {
                // The feed and release-notes documents are built elsewhere and may be null. The
                // other three are built on first request and then returned from the cache, so
                // later changes in update or warning state do not show until a new instance is
                // created.
                switch (this.CurrentDocumentType)
                {
                    case FlowDocumentType.RssFeed:
                        return this._RssDocument;
                    case FlowDocumentType.Produktinformation:
                        return this._ProductInfoDocument;
                    case FlowDocumentType.Uebersicht:
                        if (this._OverviewDocument == null)
                        {
                            this._OverviewDocument = ShowOverview();
                        }
                        return this._OverviewDocument;
                    case FlowDocumentType.UpdateInfo:
                        if (this._UpdateInfoDocument == null)
                        {
                            this._UpdateInfoDocument = ShowUpdateInfo();
                        }
                        return this._UpdateInfoDocument;
                    case FlowDocumentType.WichtigeHinweise:
                        if (this._ImportantNoticesDocument == null)
                        {
                            this._ImportantNoticesDocument = ShowImportantNotices();
                        }
                        return this._ImportantNoticesDocument;
                    default:
                        return
                            null;
                }
            }
        }

        public FlowDocumentType CurrentDocumentType
        {
            get { return this._CurrentDocumentType; }
            set
            {
                // Notifies only on a real change. Assigning the current type again raises nothing,
                // so the view keeps its document.
                if (this._CurrentDocumentType != value)
                {
                    this._CurrentDocumentType = value;
                    this.RaisePropertyChanged(() => this.CurrentDocumentType);
                    // RssDocument has no setter, so this notice is what makes bindings read the
                    // getter again for the new view.
                    this.RaisePropertyChanged(() => this.RssDocument);
                }
            }
        }

        public bool HasSystemRequirementsWarning
        {
            get { return _HasSystemRequirementsWarning; }
            set
            {
                if (this._HasSystemRequirementsWarning != value)
                {
                    this._HasSystemRequirementsWarning = value;
                    this.RaisePropertyChanged(() => this.HasSystemRequirementsWarning);
                }
            }
        }

        protected virtual void Setup(CancellationToken token)

        {
            // All setup work is marshalled to the UI thread because FlowDocument and its elements
            // are WPF dispatcher objects bound to the thread that creates them.
            this.ServiceLocator.InvokeOnUi(() =>
            {
                // Registers BusyText against a resource key so the busy text follows the current
                // UI language.
                this.LocalizedPropertyContainer.SetResourceKeys<string>(() => this.BusyText, "LoadingText_BusyText", typeof(ProductInfoResources).FullName);
                string path = this.LocalizedResourceProvider.GetString("ProduktinformationPfad", "Daltetec.Framework.Client.Modules.OemResources.Views.OemResources");
                // The folder must be set before the file path and before
                // InitializeAndSelectDocument, which reads the release-notes file from it.
                _ProductInfoPath = ProductInfoViewModel.GetProgramDataFolder(path);

                _CurrentProductInfoFilePath = Path.Combine(_ProductInfoPath, this.GetFileLastestVersion());
                this.InitializeAndSelectDocument();
            });
        }

        protected virtual void Teardown(CancellationToken token)
        {
        }

        public Task SetupAsync()
        {
            // Setup runs as a queued job on the task queue. Its errors reach OnTaskQueueError
            // instead of the caller.
            return this.TaskQueue.AppendAsync(this.Setup);
        }

        public Task TeardownAsync()
        {
            return this.TaskQueue.CancelAppendAsync(this.Teardown);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)

        {
            // Drops the provider reference only on explicit disposal. The queue is disposed
            // afterwards in any case.
            if (disposing && this._RssFeedFlowDocumentProvider != null)
            {
                this._RssFeedFlowDocumentProvider = null;
            }

            // This also marks the instance disposed, so the TaskQueue getter does not create a new
            // queue and returns null from then on.
            this.DisposeTaskQueue(disposing);
        }

///<summary>
        /// Erstellt die Seite für wichtige Hinweise
        /// </summary>
        private FlowDocument ShowImportantNotices()
        {
            ServiceLocator.VerifyAccess();
            FlowDocument document = new FlowDocument();

            Section section = new Section();
            // The icon and text sit in a table inside a gold section. The style resource is
            // applied first, so the brushes set directly afterwards take precedence over it.
            section.SetResourceReference(FrameworkContentElement.StyleProperty, "ImportantNoticeSection");
            section.Background = Brushes.Gold;
            section.BorderBrush = Brushes.Goldenrod;
            // The converted message section serves only as a source; its blocks are moved into the
            // table's text cell.
            Section contentSection = CreateImportantNoticeContentSection(this._SystemRequirementsWarningMessage);
            section.Blocks.Add(CreateImportantNoticeTable(contentSection));
            document.Blocks.Add(section);

            return document;
        }

        private Table CreateImportantNoticeTable(Section contentSection)
        {
            Table table = new Table();
            table.CellSpacing = 0;
            table.Padding = new Thickness(0);
            table.Margin = new Thickness(0);
            // A fixed 48-unit column leaves room for the 40×40 icon; the text column takes the
            // remaining width.
            table.Columns.Add(new TableColumn { Width = new GridLength(48) });
            table.Columns.Add(new TableColumn { Width = GridLength.Auto });

            TableRowGroup rowGroup = new TableRowGroup();
            TableRow tableRow = new TableRow();

            // The icon needs a BlockUIContainer because a TableCell holds only blocks, not UI
            // elements.
            tableRow.Cells.Add(new TableCell(new BlockUIContainer(this.CreateWarningImage()))
            {
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0)
            });

            TableCell contentCell = new TableCell
            {
                Padding = new Thickness(8, 0, 0, 0),
                BorderThickness = new Thickness(0)
            };

            this.AppendContentBlocks(contentCell, contentSection);
            tableRow.Cells.Add(contentCell);

            rowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(rowGroup);
            return table;
        }

        private void AppendContentBlocks(TableCell targetCell, Section sourceSection)
        {
            // Each block is removed from its source before it is added, because a WPF block can
            // belong to only one collection. The loop ends when the source is empty.
            while (sourceSection.Blocks.Count > 0)
            {
                Block block = sourceSection.Blocks.First();
                sourceSection.Blocks.Remove(block);

                // Nested sections are flattened depth-first, so only leaf blocks reach the cell.
                // For example, source [P1, Section[P2, List], P3] ends up as P1, P2, List, P3,
                // each with the ItemContent style and a 4-unit bottom margin.
                if (block is Section childSection)
                {
                    this.AppendContentBlocks(targetCell, childSection);
                }

                else
                {
                    block.SetResourceReference(FrameworkContentElement.StyleProperty, "ItemContent");
                    block.Margin = new Thickness(0, 0, 0, 4);
                    targetCell.Blocks.Add(block);
                }
            }
        }

        private Image CreateWarningImage()
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.UriSource = _WarningImageUri;
            // OnLoad decodes the image during EndInit, and Freeze makes the bitmap immutable so it
            // can be shared across threads.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.EndInit();
            bitmap.Freeze();

            return new Image
            {
                Source = bitmap,
                Width = 40,
                Height = 40,
                Stretch = Stretch.Uniform,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0)
            };
        }

        private Section CreateImportantNoticeContentSection(string message)
        {
            Section section = new Section();

            // An empty or whitespace message gives an empty section, so the notice shows only the
            // icon.
            if (string.IsNullOrWhiteSpace(message))
            {
                return section;
            }

            // The message is treated as HTML. Text not already starting with a <p> tag is wrapped
            // in one. CRLF is replaced before LF so each line break becomes exactly one <br>:
            // "A\r\nB" becomes "<p>A<br>B</p>".
            string htmlContent = message.TrimStart().StartsWith("<p>", StringComparison.OrdinalIgnoreCase) ? message : $"<p>{message}</p>";
            htmlContent = htmlContent.Replace("\r\n", "<br>").Replace("\n", "<br>");
            string xamlContent = HTMLConverter.HtmlToXamlConverter.ConvertHtmlToXaml(htmlContent, false);
            // The converted XAML is parsed back into elements. A root that is not a Section gives
            // null.
            Section parsedSection = XamlReader.Parse(xamlContent) as Section;

            // If parsing gives nothing usable, the raw message text is shown as one plain
            // paragraph.
            if (parsedSection == null || parsedSection.Blocks.Count == 0)
            {
                section.AddParagraph(message, "ItemContent");
                return section;
            }

            // Adding a block to the new section takes it out of parsedSection, which shrinks its
            // count; that is what ends this loop.
            while (parsedSection.Blocks.Count > 0)
            {
                section.Blocks.Add(parsedSection.Blocks.First());
            }

            return section;
        }

        /// <summary>
        /// Produktaktualisierungen werden anderes terminiert, hierfür wird ein eigenes Tab erstellt
        /// </summary>
        private FlowDocument ShowUpdateInfo()
        {
            // Wrapper called lazily from the RssDocument getter for the UpdateInfo case, so update
            // state is read once per instance.
            ServiceLocator.VerifyAccess();
            FlowDocument doc = CreateUpdateInfo();
            return doc;
        }

        /// <summary>
        /// Fragt alle termiierten Produktaktualisierungen en bloc ab um sie auf dem Produktaktualisierungstab anzuzeigen
        /// </summary>
        private FlowDocument CreateUpdateInfo()
        {
            FlowDocument newUp = new FlowDocument();
            FlowDocument installedUp = new FlowDocument();
            FlowDocument stammdatenUp = new FlowDocument();
            bool availableUpdates = false;
            bool installedUpdates = false;
            bool stammdatenUpdates = false;
            bool dvdBereit = false;
            bool dvdBereitOnline = false;
            FlowDocument result = new FlowDocument();
            // Location of the update INI file under the movement-data folder. Whether the file
            // exists decides most of the branches below.
            string iniFile = this.GetUpdatesIni();
            string versionMain = this.ServiceLocator.GetInstance<VersionPoco>().ToString(VersionPoco.VersionStringFormat.MainVersionY3);
            string updateInfoTitle = string.Empty;

            // A locally ready disc is checked first. The online disc is checked and shown only
            // when there is no local one, so at most one disc header appears.
            dvdBereit = CheckDVDBereit(ref updateInfoTitle);

            if (dvdBereit)
            {
                result.AddParagraph(string.Format(this.LocalizedResourceProvider.GetString("UpdateInfo_DVD_Titel", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), updateInfoTitle), "FeedTitleBold");
                result.AddParagraph(string.Format(this.LocalizedResourceProvider.GetString("UpdateInfo_DVD_Install", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), this.LocalizedResourceProvider.GetString("ProductNameMMC", "Daltetec.Framework.Client.Modules.OemResources.Views.OemResources")), "ItemDescription");
            }
            else
            {
                updateInfoTitle = string.Empty;
                dvdBereitOnline = CheckDVDBereitOnline(ref updateInfoTitle);

                if (dvdBereitOnline)
                {
                    result.AddParagraph(string.Format(this.LocalizedResourceProvider.GetString("UpdateInfo_DVD_Titel_Online", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), updateInfoTitle), "FeedTitle");
                    result.AddParagraph(string.Format(this.LocalizedResourceProvider.GetString("UpdateInfo_DVD_Install_Online", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), this.LocalizedResourceProvider.GetString("ProductNameMMC", "Daltetec.Framework.Client.Modules.OemResources.Views.OemResources")), "ItemDescription");
                }
            }

            // The version heading is always added, after any disc header.
            string inhalt = string.Format(this.LocalizedResourceProvider.GetString("UpdateInfo_Ueberschrift", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), versionMain);
            result.AddParagraph(inhalt, "FeedTitle");

            // With no INI file and no local disc, only the "not available" note follows. With a
            // disc but no INI file, the else branch still checks master data.
            if (!File.Exists(iniFile) && !dvdBereit)
            {
                result.AddParagraph(this.LocalizedResourceProvider.GetString("UpdateInfo_NotAvailable", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), "ItemContent");
            }

            else
            {
                if (File.Exists(iniFile))
                {
                    if (this.CheckAvailableUpdates(ref newUp, iniFile))
                    {
                        availableUpdates = true;
                    }

                    if (this.CheckInstalledUpdates(ref installedUp, iniFile))
                    {
                        installedUpdates = true;
                    }
                }

                // Master-data state does not depend on the INI file and is checked in every case
                // that reaches this branch.
                if (this.CheckStammdatenUpdate(ref stammdatenUp))
                {
                    stammdatenUpdates = true;
                }

                // Each Check method adds its title paragraph even when it finds nothing, so a
                // sub-document is merged only when its flag is true.
                if (!availableUpdates && !installedUpdates && !stammdatenUpdates)
                {
                    result.AddParagraph(this.LocalizedResourceProvider.GetString("UpdateInfo_Aktuell", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), "ItemContent");
                }

                else
                {
                    // Sections appear in a fixed order: available updates, the all-installed note,
                    // master data, then installed updates. For example, with only installed
                    // updates found, the page shows the all-installed note and then the installed
                    // list.
                    if (availableUpdates)
                    {
                        this.MergeUpdateInfo(ref result, newUp);
                    }

                    if (!availableUpdates & installedUpdates)
                    {
                        string installed = this.LocalizedResourceProvider.GetString("UpdateInfo_AllInstalled", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources") + " " + this.LocalizedResourceProvider.GetString("UpdateInfo_Aktuell", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources");
                        result.AddParagraph(installed, "ItemContent");
                    }

                    if (stammdatenUpdates)
                    {
                        this.MergeUpdateInfo(ref result, stammdatenUp);
                    }

                    if (installedUpdates)
                    {
                        this.MergeUpdateInfo(ref result, installedUp);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Moves every block from the second document to the end of the first. The do-while reads
        /// ElementAt(0) before any check, so the source must have at least one block; callers
        /// ensure this because the Check methods always add a title.
        /// </summary>
        private void MergeUpdateInfo(ref FlowDocument updateinfo_new, FlowDocument updateinfo_merge)
        {
            do
            {
                // Adding the block to the target takes it out of the source collection, which is
                // what lowers the count that ends the loop.
                updateinfo_new.Blocks.Add(updateinfo_merge.Blocks.ElementAt(0));
            }
            while (updateinfo_merge.Blocks.Count > 0);
        }
        private bool CheckInstalledUpdates(ref FlowDocument updateinfo, string ini)
        {
            bool result = false;
            // The title goes in before the lookup, so the document is never empty even when no
            // installed updates are listed.
            updateinfo.AddParagraph(this.LocalizedResourceProvider.GetString("UpdateInfo_Installiert_Titel", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), "ItemTitle");

            if (File.Exists(ini))
            {
                List<string> updatesInstalled = UpdateInformation.GetUpdates(ini, "Installed");

                // Entries are listed in descending string order. Any entry makes the method return
                // true.
                foreach (string update in updatesInstalled.OrderByDescending(i => i))
                {
                    updateinfo.AddParagraph(update, "ItemContent");
                    result = true;
                }
            }

            return result;
        }

        private bool CheckAvailableUpdates(ref FlowDocument updateinfo, string ini)
        {
            bool result = false;
            int count = 0;

            if (File.Exists(ini))
            {
                // The count picks the title wording: more than one entry gives
                // UpdateInfo_Vorhanden_Titel, while one or none gives UpdateInfo_Vorhanden_Titel1.
                count = UpdateInformation.GetUpdates(ini, "Available").Count();
            }

            string dvdnummer = UpdateInformation.UpdateAvailable;

            string updateAvailableTitle = count > 1 ? "UpdateInfo_Vorhanden_Titel" : "UpdateInfo_Vorhanden_Titel1";
            updateinfo.AddParagraph(this.LocalizedResourceProvider.GetString(updateAvailableTitle, "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), "ItemTitleRed");

            if (File.Exists(ini))
            {
                List<string> updatesAvailable = UpdateInformation.GetUpdates(ini, "Available");

                // Entries are listed in descending order in bold. The install hint is added only
                // when at least one entry was listed.
                foreach (string update in updatesAvailable.OrderByDescending(i => i))
                {
                    updateinfo.AddParagraph(update, "ItemContentBold");
                    result = true;
                }

                if (result)
                {
                    updateinfo.AddParagraph(string.Format(this.LocalizedResourceProvider.GetString("UpdateInfo_Install", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), this.LocalizedResourceProvider.GetString("ProductNameMMC", "Daltetec.Framework.Client.Modules.OemResources.Views.OemResources")), "ItemDescription");
                }
            }

            return result;
        }

        private bool CheckStammdatenUpdate(ref FlowDocument updateinfo)
        {
            bool result = false;
            // The master-data title is always added. The method returns true only if
            // UpdateInformation reports a non-empty master-data value.
            updateinfo.AddParagraph(this.LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), "ItemContentRed");
            string stammdatenbereit = UpdateInformation.StammdatBereit;

            if (!string.IsNullOrEmpty(stammdatenbereit))
            {
                updateinfo.AddParagraph(stammdatenbereit, "ItemContent");
                string description = string.Empty;

                // A "+" in the value stands for both kinds of master data, so the two-name text is
                // used. Otherwise a case-sensitive "vorlagen" match picks the BV name, and any
                // other value picks KRAW.
                if (stammdatenbereit.Contains("+"))
                {
                    description = string.Format(this.LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_2", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), this.LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_KRAW", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), this.LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_BV", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), this.LocalizedResourceProvider.GetString("ProductNameMMC", "Daltetec.Framework.Client.Modules.OemResources.Views.OemResources"));
                }

                else
                {
                    description = string.Format(this.LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_1", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), stammdatenbereit.Contains("vorlagen") ? this.LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_BV", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources") : this.LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_KRAW", "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources"), this.LocalizedResourceProvider.GetString("ProductNameMMC", "Daltetec.Framework.Client.Modules.OemResources.Views.OemResources"));
                }

                updateinfo.AddParagraph(description, "ItemDescription");
                result = true;
            }

            return result;
        }

        private bool CheckDVDBereit(ref string dvdversion)
        {
            bool result = false;
            // Writes the disc version into the caller's string even when it is empty, and returns
            // whether it is non-empty.
            dvdversion = UpdateInformation.DVDAvailable;

            if (string.IsNullOrEmpty(dvdversion) == false) result = true;

            return result;
        }

        private bool CheckDVDBereitOnline(ref string dvdversion)

        {
            bool result = false;
            // Same pattern as CheckDVDBereit, using the value for the disc available online.
            dvdversion = UpdateInformation.DVDAvailableOnline;
            if (string.IsNullOrEmpty(dvdversion) == false) result = true;
            return result;
        }

        private string GetUpdatesIni()
        {
            LegacySrpConfiguration conf = this.ServiceLocator.GetInstance<LegacySrpConfiguration>();
            // Builds the path as movement-data folder\NG\Internet-Assistent\Config\adupdates.ini.
            // The file may not exist; callers check with File.Exists.
            string result = System.IO.Path.Combine(new string[] { conf.BewegungsdatenPfad, "NG", "Internet-Assistent", "Config", "adupdates.ini" });
            return result;
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (this._IsBusy != value)
                {
                    this._IsBusy = value;
                    this.RaisePropertyChanged(() => this.IsBusy);
                }
            }
        }

        public string BusyText
        {
            get
            {
                // The value comes from the localized property container, so the busy text set in
                // Setup follows the language.
                return this.LocalizedPropertyContainer.GetValue<string>(() => this.BusyText);
            }
            set
            {
                this.LocalizedPropertyContainer.SetValue(() => this.BusyText, value);
            }
        }

        public object SetupParameter
        {
            get;
            set;
        }

        protected ITaskQueue TaskQueue

        {
            get
            {
                // Created on first access and subscribed to the error handler. After disposal this
                // stays null, so SetupAsync or TeardownAsync would then have no queue to append
                // to.
                if (!this._IsSetupTeardownDisposed && this._TaskQueue == null)
                {
                    this._TaskQueue = new TaskQueue();
                    this._TaskQueue.Error += this.OnTaskQueueError;
                }

                return this._TaskQueue;
            }
        }

        protected void DisposeTaskQueue(bool disposing)
        {
            if (disposing)
            {
                this._IsSetupTeardownDisposed = true;

                if (this._TaskQueue != null)
                {
                    // Unsubscribes before disposing so the queue no longer refers to this view
                    // model.
                    this._TaskQueue.Error -= this.OnTaskQueueError;
                    this._TaskQueue.Dispose();
                    this._TaskQueue = null;
                }
            }
        }

        protected virtual void OnTaskQueueError(object sender, ErrorEventArgs e)
        {
            Exception toContinue = e.Error;
            // An exception is rethrown only if both the General and then the UserFacing policy
            // recommend it. Each step may replace it with the exception returned in Item2. If the
            // General policy declines, the error ends here without being rethrown.
            Tuple<bool, Exception> innerExceptionToRethrowAndShouldRethrow = base.ExceptionManager.RethrowRecommended(toContinue, ExceptionPolicy.General);
            if (innerExceptionToRethrowAndShouldRethrow.Item1 == true)
            {
                toContinue = innerExceptionToRethrowAndShouldRethrow.Item2 ?? toContinue;
                innerExceptionToRethrowAndShouldRethrow = base.ExceptionManager.RethrowRecommended(toContinue, ExceptionPolicy.UserFacing);
                if (innerExceptionToRethrowAndShouldRethrow.Item1 == true)
                {
                    toContinue = innerExceptionToRethrowAndShouldRethrow.Item2 ?? toContinue;
                    throw toContinue;
                }
            }
        }
    }
}
