/*
 * A view model that shows one of several WPF FlowDocuments, picked by CurrentDocumentType and read
 * through RssDocument: an RSS feed, a product information file, an overview that links to the
 * product information files, and an update report. SetupAsync queues Setup on a task queue. Setup
 * runs on the UI through InvokeOnUi, finds the product information folder under common application
 * data and the file for the running version, builds the feed and product documents, and picks
 * which one to show. The overview and update documents are built the first time they are requested
 * and then cached. A link in the overview loads its file into the product information document and
 * switches to it. The update report is put together from DVD availability, an updates ini file and
 * the master data status in UpdateInformation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Shared.Core;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Client.Legacy.Common;
using Daltetec.Pelriro.Client.Legacy.Common.Helpers;
using Daltetec.Pelriro.Client.Modules.Startup;
using DRAVABEX.Applications.Global.Portal;
using DRAVABEX.Applications.Global.StartFenster.StartFenster;
using ErrorEventArgs = Daltetec.Framework.Shared.Core.ErrorEventArgs;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo
{
    /// <summary>
    /// Setup and teardown go through a private task queue. Dispose releases that queue, and the
    /// busy flag and busy text are exposed through IBusyItem.
    /// </summary>
    public class ProductInfoViewModel : TitledViewModelBase, IBusyItem, ISetupTeardown, IDisposable
    {
        /// <summary>
        /// Resource set for this module's texts, such as the file suffix, headings and update
        /// messages.
        /// </summary>
        private const string ProductInfoResourcesName = "Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo.ProductInfoResources";
        /// <summary>
        /// OEM resource set that gives the relative product information folder and the product name
        /// used in install hints.
        /// </summary>
        private const string OemResourcesName = "Daltetec.Framework.Client.Modules.OemResources.Views.OemResources";
        
        /// <summary>
        /// Absolute product information folder, set in Setup. CreateOverview and link navigation
        /// need it, so neither may run before Setup.
        /// </summary>
        private string _ProductInfoPath;
        /// <summary>
        /// Full path of the product information file for the running version, made from
        /// _ProductInfoPath and GetFileLastestVersion.
        /// </summary>
        private string _CurrentProductInfoFilePath = string.Empty;
        private string _InternalFile = string.Empty;

        /// <summary>
        /// Cached documents. The product and feed documents are built in
        /// InitializeAndSelectDocument, and the overview and update documents in the RssDocument
        /// getter, in each case only while the field is still null.
        /// </summary>
        FlowDocument _RssDocument, _ProductInfoDocument, _OverviewDocument, _UpdateInfoDocument;
        private ISettingCmc _SettingCmc;
        private IProduktinformationCmc _RssFeedContentProvider;
        private RssFeedFlowDocumentProvider _RssFeedFlowDocumentProvider;
        FlowDocumentType _CurrentDocumentType;
        bool _IsBusy;
        bool _IsSetupTeardownDisposed;
        /// <summary>
        /// Created lazily by the TaskQueue property and released in DisposeTaskQueue.
        /// </summary>
        ITaskQueue _TaskQueue;

        /// <summary>
        /// Only stores the dependencies. No path is resolved and no document is built until Setup
        /// runs.
        /// </summary>
        public ProductInfoViewModel(
            IServiceLocator serviceLocator,
            IProduktinformationCmc rssFeedContentProvider,
            ISettingCmc settingCmc,
            RssFeedFlowDocumentProvider rssFeedFlowDocumentProvider)
            : base(serviceLocator)
        {
            _SettingCmc = settingCmc;
            _RssFeedContentProvider = rssFeedContentProvider;
            _RssFeedFlowDocumentProvider = rssFeedFlowDocumentProvider;
        }


        /// <summary>
        /// Builds the product and feed documents only if they are missing, so a later call keeps
        /// the ones already cached. It then stores the update flag on the content provider and
        /// picks the view in order of priority: pending updates, newer feed items, a newer product
        /// information file, and finally the product information if no feed document exists, else
        /// the feed. For example, with no updates and nothing new, and a built feed document, the
        /// RSS feed is shown.
        /// </summary>
        private void InitializeAndSelectDocument()
        {
            if (_ProductInfoDocument == null)
            {
                ServiceLocator.VerifyAccess();
                _ProductInfoDocument = _RssFeedFlowDocumentProvider.GetFlowDocumentPerProductInfo(_CurrentProductInfoFilePath);
            }
            if (_RssDocument == null)
            {
                ServiceLocator.VerifyAccess();
                _RssDocument = _RssFeedFlowDocumentProvider.GetFlowDocumentPerRssFeed(
                    _RssFeedContentProvider.GetRssFeed(), _RssFeedContentProvider.GetLastSeenFeedItem());
            }
            // The flag is written back to the provider before it is tested, so the provider holds
            // the same value the choice below is based on.
            _RssFeedContentProvider.UpdateAvailable = ServiceLocator.GetInstance<UpdateInfo>().UpdatesAvailable();
            if (_RssFeedContentProvider.UpdateAvailable)
                CurrentDocumentType = FlowDocumentType.UpdateInfo;
            else if (_RssFeedContentProvider.NewerFeedItemsFound())
                CurrentDocumentType = FlowDocumentType.RssFeed;
            else if (_RssFeedContentProvider.NewerProductInfoFound())
                CurrentDocumentType = FlowDocumentType.Produktinformation;
            else if(_RssDocument == null)
                CurrentDocumentType = FlowDocumentType.Produktinformation;
            else CurrentDocumentType = FlowDocumentType.RssFeed;
        }

        private FlowDocument ShowOverview()
        {
            ServiceLocator.VerifyAccess();
            FlowDocument overview = CreateOverview();
            return overview;
        }

        /// <summary>
        /// Takes the first six characters of the long version string, turns each "/" among them
        /// into "_", and appends the localized file suffix. For example, a version string starting
        /// "AB/CDE" gives "AB_CDE" plus the suffix. Substring throws if the version string is
        /// shorter than six characters.
        /// </summary>
        private string GetFileLastestVersion()
        {
            string fileName = string.Empty;
           
            VersionPoco version = ServiceLocator.GetInstance<VersionPoco>();

            string versionText = version.ToString(VersionPoco.VersionStringFormat.Long).Substring(0, 6).Replace("/","_");
            fileName = versionText + LocalizedResourceProvider.GetString("FileEnd", ProductInfoResourcesName);
            return fileName;
        }

        /// <summary>
        /// If internalFileSavePath is already an absolute path, Path.Combine returns it unchanged
        /// and the common application data folder is ignored.
        /// </summary>
        public static string GetProgramDataFolder(string internalFileSavePath)
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), internalFileSavePath);
        }

        /// <summary>
        /// Handles clicks on overview links. CreateOverview sets each link to "//" plus the file
        /// name, so the URI host holds the file name, which is joined with the product folder.
        /// Setting the type to Produktinformation raises the change for RssDocument, so a bound
        /// viewer reads the document that was just loaded.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ServiceLocator.VerifyAccess();
            string file = e.Uri.Host.ToString();
            _ProductInfoDocument = _RssFeedFlowDocumentProvider.GetFlowDocumentPerProductInfo(Path.Combine(_ProductInfoPath, file));
            CurrentDocumentType = FlowDocumentType.Produktinformation;
        }

        /// <summary>
        /// Lists every file in the product folder whose name ends with the localized suffix,
        /// ordered by name descending. It adds a heading, then one paragraph per file with a link
        /// whose text is the localized label plus the file name up to its last dot, so "name.ext"
        /// shows as "name". The folder must exist, or Directory.GetFiles throws.
        /// </summary>
        public FlowDocument CreateOverview()
        {
            FlowDocument showflowdocument = new FlowDocument();
           
            List<FileInfo> _FileList = new List<FileInfo>();
            List<string> AllFilesList = Directory.GetFiles(_ProductInfoPath, "*" + LocalizedResourceProvider.GetString("FileEnd", ProductInfoResourcesName)).ToList();
            var files = AllFilesList.Select(f => new FileInfo(f));
            foreach (FileInfo file in files.OrderByDescending(f => f.Name))
            {
                _FileList.Add(file);
            }
           
            showflowdocument.AddParagraph(LocalizedResourceProvider.GetString("Overview_Ueberschrift", ProductInfoResourcesName), "FeedTitle");

            foreach (FileInfo file in _FileList)
            {    
                Paragraph paragraph = new Paragraph();
                // The text drops the extension by cutting at the last '.', so the file name needs
                // at least one dot.
                Run hyperLinkText = new Run(LocalizedResourceProvider.GetString("Overview_Inhalt", ProductInfoResourcesName) + " " + @file.Name.Remove(@file.Name.LastIndexOf('.')));

                Hyperlink hyperLink = new Hyperlink(hyperLinkText);
                // The file name goes into the URI host, which Hyperlink_RequestNavigate reads
                // back.
                hyperLink.NavigateUri = new Uri("//" + @file.Name);
                hyperLink.RequestNavigate += Hyperlink_RequestNavigate;
                paragraph.Inlines.Add(hyperLink);

                showflowdocument.Blocks.Add(paragraph);
            }

            return showflowdocument;
        }

        

        /// <summary>
        /// Despite its name, returns the document for the current type rather than only the feed.
        /// Overview and update documents are built on the first request and reused afterwards. Any
        /// type not handled below returns null.
        /// </summary>
        public FlowDocument RssDocument
        {
            get
            {
                switch(CurrentDocumentType)
                {
                    case FlowDocumentType.RssFeed:
                        return _RssDocument;
                    case FlowDocumentType.Produktinformation:
                        return _ProductInfoDocument;
                    case FlowDocumentType.Uebersicht:
                        if (_OverviewDocument == null)
                        {
                            _OverviewDocument = ShowOverview();
                        }
                        return _OverviewDocument;
                    case FlowDocumentType.UpdateInfo:
                        if (_UpdateInfoDocument == null)
                        {
                            _UpdateInfoDocument = ShowUpdateInfo();
                        }
                        return _UpdateInfoDocument;
                }
                return null;
            }
        }


        /// <summary>
        /// The setter raises a change for RssDocument too, because that getter depends on this
        /// value. Setting the same value raises nothing.
        /// </summary>
        public FlowDocumentType CurrentDocumentType
        {
            get { return _CurrentDocumentType; }
            set
            {
                if (_CurrentDocumentType != value)
                {
                    _CurrentDocumentType = value;
                    RaisePropertyChanged(() => CurrentDocumentType);
                    RaisePropertyChanged(() => RssDocument);
                }
            }
        }
        


        /// <summary>
        /// All work is done inside InvokeOnUi, and the order matters: the busy text keys come
        /// first, then _ProductInfoPath, which the file path and the later overview rely on, and
        /// only then the document choice.
        /// </summary>
        protected virtual void Setup(CancellationToken token)
        {
            ServiceLocator.InvokeOnUi(
                () =>
                {
                    LocalizedPropertyContainer.SetResourceKeys(
                        () => BusyText,
                        "LoadingText_BusyText",
                        typeof(ProductInfoResources).FullName);
                    // A relative folder name from the OEM resources, which GetProgramDataFolder
                    // places under common application data.
                    string internalFileSavePath = LocalizedResourceProvider.GetString("ProduktinformationPfad", OemResourcesName);
                    _ProductInfoPath = GetProgramDataFolder(internalFileSavePath);
                    _CurrentProductInfoFilePath = Path.Combine(_ProductInfoPath, GetFileLastestVersion());
                    InitializeAndSelectDocument();
                }
                );
        }

        protected virtual void Teardown(CancellationToken token)
        {
        }

        /// <summary>
        /// Setup does not run at once. It is appended to the task queue, and its errors reach
        /// OnTaskQueueError.
        /// </summary>
        public Task SetupAsync()
        {
            return TaskQueue.AppendAsync(Setup);
        }

        /// <summary>
        /// Queues Teardown through the task queue's CancelAppendAsync rather than AppendAsync.
        /// </summary>
        public Task TeardownAsync()
        {
            return TaskQueue.CancelAppendAsync(Teardown);
        }


         public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed, so no finalizer calls Dispose(false).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Drops the provider reference and disposes the task queue. After this, TaskQueue returns
        /// null, so SetupAsync and TeardownAsync must not be called.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_RssFeedFlowDocumentProvider != null)
                {
                    _RssFeedFlowDocumentProvider = null;
                }

            }
            DisposeTaskQueue(disposing);
        }



        private FlowDocument ShowUpdateInfo()
        {
            ServiceLocator.VerifyAccess();
            FlowDocument updateinfo = CreateUpdateInfo();
            return updateinfo;
        }

        

        /// <summary>
        /// Collects the update report in merge. A local DVD notice comes first, and the online DVD
        /// notice is checked only when there is no local DVD. Next comes a headline with the client
        /// version. If the ini file is missing and there is no local DVD, a "not available" line
        /// follows. Otherwise the available, installed and master data parts are built. Each helper
        /// adds a title even when it finds nothing, so a part is merged only if its flag is true.
        /// For example, an ini file with two available entries and nothing else merges just the
        /// available block.
        /// </summary>
        private FlowDocument CreateUpdateInfo()
        {
            FlowDocument  UpdateInfo_New = new FlowDocument();
            FlowDocument UpdateInfo_Install = new FlowDocument();
            FlowDocument UpdateInfo_Stammdaten = new FlowDocument();
            
            // Each flag records whether the matching check found content. Only these flags decide
            // what is merged or which message is shown.
            bool aktuell = false, all_installed = false, stammdaten = false, dvdbereit =false, dvdbereitonline = false;

            FlowDocument merge = new FlowDocument();

            string file = GetUpdatesIni();

            VersionPoco lversion = ServiceLocator.GetInstance<VersionPoco>();
            string textversion = lversion.ToString(VersionPoco.VersionStringFormat.PelriroClientStone);

            string DVDVersion = string.Empty;
            dvdbereit = CheckDVDBereit(ref DVDVersion);
            if (dvdbereit)
            {
                merge.AddParagraph(string.Format(LocalizedResourceProvider.GetString("UpdateInfo_DVD_Titel", ProductInfoResourcesName), DVDVersion), "FeedTitleBold");
                merge.AddParagraph(string.Format(LocalizedResourceProvider.GetString("UpdateInfo_DVD_Install", ProductInfoResourcesName), LocalizedResourceProvider.GetString("ProductNameMMC", OemResourcesName)), "ItemDescription");
            }
            else
            {
                // Cleared before the online check, which writes its own value through the ref
                // parameter.
                DVDVersion = string.Empty;
                dvdbereitonline = CheckDVDBereitOnline(ref DVDVersion);
                if (dvdbereitonline)
                {
                 
                    merge.AddParagraph(string.Format(LocalizedResourceProvider.GetString("UpdateInfo_DVD_Titel_Online", ProductInfoResourcesName), DVDVersion), "FeedTitle");
                    merge.AddParagraph(string.Format(LocalizedResourceProvider.GetString("UpdateInfo_DVD_Install_Online", ProductInfoResourcesName), LocalizedResourceProvider.GetString("ProductNameMMC", OemResourcesName)), "ItemDescription");
                }
            }
            string vheadline = string.Format(LocalizedResourceProvider.GetString("UpdateInfo_Ueberschrift", ProductInfoResourcesName), textversion);
            merge.AddParagraph(vheadline, "FeedTitle");


            // With a local DVD but no ini file, execution still enters the else branch, where only
            // the master data check can add content.
            if (!File.Exists(file) && !dvdbereit)
            {
                merge.AddParagraph(LocalizedResourceProvider.GetString("UpdateInfo_NotAvailable", ProductInfoResourcesName), "ItemContent");
            }
            else
            {
                if (File.Exists(file))
                {
                    if (CheckAvailableUpdates(ref UpdateInfo_New, file))
                        aktuell = true;
                    if (CheckInstalledUpdates(ref UpdateInfo_Install, file))
                        all_installed = true;
                }
                if (CheckStammdatenUpdate(ref UpdateInfo_Stammdaten))
                    stammdaten = true;
      
                if (!aktuell && !all_installed && !stammdaten)
                {
                    merge.AddParagraph(LocalizedResourceProvider.GetString("UpdateInfo_Aktuell", ProductInfoResourcesName), "ItemContent");
                }
                else
                {
                    if (aktuell)
                        MergeUpdateInfo(ref merge, UpdateInfo_New);
                    // The "all installed, up to date" line appears only when nothing is pending,
                    // yet the installed list is still merged below in either case.
                    if (!aktuell && all_installed)
                    {
                        string allinstalled = LocalizedResourceProvider.GetString("UpdateInfo_AllInstalled", ProductInfoResourcesName) + " " + LocalizedResourceProvider.GetString("UpdateInfo_Aktuell", ProductInfoResourcesName);
                        merge.AddParagraph(allinstalled, "ItemContent");
                    }
                    if (stammdaten)
                        MergeUpdateInfo(ref merge, UpdateInfo_Stammdaten);
                    if (all_installed)
                        MergeUpdateInfo(ref merge, UpdateInfo_Install);
                }
            }
            return merge;
        }

        /// <summary>
        /// Moves every block from the second document to the end of the first. The loop stops only
        /// once the source has no blocks, so it relies on each Add taking the block out of the
        /// source. Because it is a do-while, the source needs at least one block, or ElementAt(0)
        /// throws. The callers always pass a document that has at least its title.
        /// </summary>
        private void MergeUpdateInfo(ref FlowDocument updateinfo_new, FlowDocument updateinfo_merge)
        {
            do
            {
                updateinfo_new.Blocks.Add(updateinfo_merge.Blocks.ElementAt(0));
            }
            while (updateinfo_merge.Blocks.Count > 0);
        }

        /// <summary>
        /// Always adds the installed title. It then adds the "Installed" entries from the ini file
        /// in descending order and returns true only if there was at least one.
        /// </summary>
        private bool CheckInstalledUpdates(ref FlowDocument updateinfo, string ini)
        {
            bool result = false;

            updateinfo.AddParagraph(LocalizedResourceProvider.GetString("UpdateInfo_Installiert_Titel", ProductInfoResourcesName), "ItemTitle");
            if (File.Exists(ini))
            {
                List<string> installed = UpdateInformation.GetUpdates(ini, "Installed");
                foreach (string i in installed.OrderByDescending(i => i))
                {
                    updateinfo.AddParagraph(i, "ItemContent");
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The entries are counted first to pick the title key: more than one gives the plural key,
        /// and zero or one gives the singular key. The entries are then read again and listed in
        /// bold, and the install hint is added only if at least one entry was listed.
        /// </summary>
        private bool CheckAvailableUpdates(ref FlowDocument updateinfo, string ini)
        {
            bool result = false;
            int lines = 0;
            if (File.Exists(ini))
            {
                lines = UpdateInformation.GetUpdates(ini, "Available").Count();
            }

            string hl = UpdateInformation.UpdateAvailable;
            var plural_singular = (lines > 1) ? "UpdateInfo_Vorhanden_Titel" : "UpdateInfo_Vorhanden_Titel1";

            updateinfo.AddParagraph(LocalizedResourceProvider.GetString(plural_singular, ProductInfoResourcesName), "ItemTitleRed");
            if (File.Exists(ini))
            {
                List<string> available = UpdateInformation.GetUpdates(ini, "Available");
                foreach (string i in available.OrderByDescending(i => i))
                {
                    updateinfo.AddParagraph(i, "ItemContentBold");
                    result = true;
                }
                if (result)
                    updateinfo.AddParagraph(string.Format(LocalizedResourceProvider.GetString("UpdateInfo_Install", ProductInfoResourcesName), LocalizedResourceProvider.GetString("ProductNameMMC", OemResourcesName)), "ItemDescription");
            }


            return result;
        }

        /// <summary>
        /// Always adds the master data title. If UpdateInformation.StammdatBereit is null or empty,
        /// it returns false. Otherwise it lists that text, picks a hint, and returns true. A "+" in
        /// the text chooses the two-part message naming both the KRAW and BV texts. Without it, the
        /// one-part message names BV if the text contains "vorlagen" (case-sensitive), and KRAW
        /// otherwise.
        /// </summary>
        private bool CheckStammdatenUpdate(ref FlowDocument updateinfo)
        {
            bool result = false;
            updateinfo.AddParagraph(LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten", ProductInfoResourcesName), "ItemContentRed");
            string content = UpdateInformation.StammdatBereit;
            if (!string.IsNullOrEmpty(content))
            {
                updateinfo.AddParagraph(content, "ItemContent");
                string paragraph = string.Empty;
                if(content.Contains("+"))
                {
                    paragraph = string.Format(
                        LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_2", ProductInfoResourcesName),
                        LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_KRAW", ProductInfoResourcesName),
                        LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_BV", ProductInfoResourcesName),
                        LocalizedResourceProvider.GetString("ProductNameMMC", OemResourcesName));
                }
                else
                {
                    paragraph = string.Format(
                        LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_1", ProductInfoResourcesName),
                        (content.Contains("vorlagen")) ? LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_BV", ProductInfoResourcesName) :
                            LocalizedResourceProvider.GetString("UpdateInfo_Stammdaten_KRAW", ProductInfoResourcesName),
                        LocalizedResourceProvider.GetString("ProductNameMMC", OemResourcesName));
                }
                
                updateinfo.AddParagraph(paragraph, "ItemDescription");

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Puts UpdateInformation.DVDAvailable into the ref parameter and reports whether it is
        /// non-empty. The caller shows that version in the DVD title.
        /// </summary>
        private bool CheckDVDBereit(ref string dvdversion)
        {
            bool result = false;
            dvdversion = UpdateInformation.DVDAvailable;
            if (!string.IsNullOrEmpty(dvdversion))
                result = true;
            return result;
        }

        /// <summary>
        /// Same as CheckDVDBereit, but reads UpdateInformation.DVDAvailableOnline.
        /// </summary>
        private bool CheckDVDBereitOnline(ref string dvdversion)
        {
            bool result = false;
            dvdversion = UpdateInformation.DVDAvailableOnline;
            if (!string.IsNullOrEmpty(dvdversion))
                result = true;
            return result;
        }

        /// <summary>
        /// Only builds the ini path under the configured BewegungsdatenPfad. The callers check
        /// whether the file exists.
        /// </summary>
        private string GetUpdatesIni()
        {
            LegacySrpConfiguration config = ServiceLocator.GetInstance<LegacySrpConfiguration>();

            return Path.Combine(
                config.BewegungsdatenPfad,
                "NG",
                "Internet-Assistent",
                "Config",
                "adupdates.ini"
                );
        }


        /// <summary>
        /// Raises a change only when the value really changes.
        /// </summary>
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    RaisePropertyChanged(() => IsBusy);
                }
            }
        }

        /// <summary>
        /// The value is stored in LocalizedPropertyContainer, and Setup links it to the
        /// "LoadingText_BusyText" resource key.
        /// </summary>
        public string BusyText
        {
            get { return LocalizedPropertyContainer.GetValue(() => BusyText); }
            set { LocalizedPropertyContainer.SetValue(() => BusyText, value); }
        }

        public object SetupParameter { get; set; }

        /// <summary>
        /// Created on first use and subscribed to OnTaskQueueError. Once DisposeTaskQueue has run,
        /// no new queue is created and null is returned.
        /// </summary>
        protected ITaskQueue TaskQueue
        {
            get
            {
                if (!_IsSetupTeardownDisposed && _TaskQueue == null)
                {
                    _TaskQueue = new TaskQueue();
                    _TaskQueue.Error += OnTaskQueueError;
                }
                return _TaskQueue;
            }
        }

        /// <summary>
        /// Sets the disposed flag before releasing the queue, so a later TaskQueue call cannot
        /// create a new one. It also unsubscribes the handler before disposing.
        /// </summary>
        protected void DisposeTaskQueue(bool disposing)
        {
            if (disposing)
            {
                _IsSetupTeardownDisposed = true;
                if (_TaskQueue != null)
                {
                    _TaskQueue.Error -= OnTaskQueueError;
                    _TaskQueue.Dispose();
                    _TaskQueue = null;
                }
            }
        }

        /// <summary>
        /// Applies two policies in turn: first Wrap, then Log. It keeps any replacement exception
        /// each policy returns, and throws only if both policies recommend rethrowing. In every
        /// other case the error ends here.
        /// </summary>
        protected virtual void OnTaskQueueError(object sender, ErrorEventArgs e)
        {
            Exception error = e.Error;
            var rethrow = ExceptionManager.RethrowRecommended(error, ExceptionPolicy.Wrap);
            if (rethrow.Item1)
            {
                error = rethrow.Item2 ?? error;
                rethrow = ExceptionManager.RethrowRecommended(error, ExceptionPolicy.Log);
                if (rethrow.Item1)
                {
                    error = rethrow.Item2 ?? error;
                    throw error;
                }
            }
        }



    }
}
