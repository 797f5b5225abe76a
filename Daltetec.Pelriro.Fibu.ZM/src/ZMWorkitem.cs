/*
 * Runs the list view titled "Zusammenfassende Meldung" for one client and year. It loads grid rows
 * and header sums through a ZMDataBase that is built on first use, sets the toolbar commands to
 * suit the chosen view and state, and starts bookings; in state 4 it lets the user keep manual
 * report lines instead. Settings live in a ZMPropertyBroker, and GetProperties and ApplyChanges
 * copy them into private snapshot fields, which ApplyChanges compares to decide whether a refresh
 * is needed. Output paths are printing, XML import, a comparison with advance VAT return figures,
 * online-portal export and Elster transfer, where an ElsterAccessBrokerList is given this object
 * as its callback. Several helpers use the _zmDataBase field directly, so the ZMDatabase property
 * must have created it first, as PrepareDataSource does.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using Basis.DataLayer;
using Basis.Windows.Forms;
using Basis.Windows.Forms.Browser;
using Basis.Tools;
using Basis.Tools.UserSettings;
using Basis.Tools.Logging;

using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.SmartParts;

using Tampa.Framework.Library;
using Tampa.Framework.Library.Workspaces;
using Tampa.Framework.Library.Services;
using Tampa.Framework.Library.Commands;
using Tampa.Framework.Library.WorkItemProperties;
using Tampa.Framework.Library.UI;
using Tampa.Framework.Resources;
using Tampa.Kernel;
using Tampa.Kernel.Services;
using Tampa.Data.Cache.DataObjects;
using Tampa.Lists.Base;
using Tampa.Lists.Base.Views;
using Tampa.Lists.Base.Print;
using Tampa.Print;
using Tampa.Print.Interfaces;
using Tampa.Accounting.Data.Data;
using Tampa.Accounting.Data.View.Wizards;
using Tampa.Tax.Base.Plausibility;
using Tampa.Tax.Base.ElsterList;
using Tampa.Elster.MicroKernel;
using Tampa.Elster.MicroKernel.Connector;
using Tampa.Elster.MicroKernel.Connector.AnmSt;
using Tampa.Elster.MicroKernel.Contract;

using WAC.Applications.ExportImport.EGZM;
using WAC.Applications.Portal.CpmWizardServiceAgreements;

using Daltetec.Pelriro.Fibu.ZM.PropertyPage;
using Daltetec.Pelriro.Fibu.ZM.Views;
using Daltetec.Pelriro.Fibu.ZM.Data;
using Daltetec.Pelriro.Fibu.ZM.Elster;
using Daltetec.Pelriro.Accounting.UstVaJahresuebersicht.Data;
using Daltetec.Pelriro.Accounting.UstVaJahresuebersicht;
using Daltetec.Pelriro.Sys.Accounting.Machine;
using Daltetec.Pelriro.Utils;

using TaxResourceAccess = Tampa.Tax.Resources.ResourceAccess;

namespace Daltetec.Pelriro.Fibu.ZM
{
    /// <summary>
    /// A headered list work item that also supplies property pages (ISupportsProperties) and acts
    /// as the callback side of an Elster broker list (IElsterAccessBrokerList). Which commands
    /// exist is fixed once in BuildUpCommands; their state is recomputed in ValidateCommandStates.
    /// </summary>
    public class ZMWorkitem : HeaderedListWorkItem, ISupportsProperties, IElsterAccessBrokerList
    {
        #region Variables
        /// <summary>
        /// The open manual-entry dialog, or null. Present creates it on first use, OnViewClosed
        /// clears it, and Persist, UpdateRow and OnViewReady read it, so those only act while a
        /// dialog exists.
        /// </summary>
        private ManualInputDialog _ZMDialog;
        /// <summary>
        /// Present sets this to false before it shows or re-initialises the dialog, and OnViewReady
        /// sets it to true once the dialog reports it is ready.
        /// </summary>
        private Boolean _ViewReady;
        /// <summary>
        /// Snapshot of the broker's correction flag. ApplyChanges compares it with the broker to
        /// detect a changed setting, then overwrites it.
        /// </summary>
        private Boolean _Berichtigung = false;
        private DataGridSourceSql _DataSource;
        private ZMDataBase _zmDataBase;
        private List<PropertyView> _PropertyPages;
        private ListHeader _Header;
        private ZMPropertyBroker _PropertyBroker;
        private ZMMandantObjekt _MandantObjekt;
        /// <summary>
        /// Snapshot of the broker's reporting-period kind. HeaderWorkspaceHeight, the UStVA
        /// comparison and the key-date logic in AusgabeElster branch on it. Like the other snapshot
        /// fields below, its initial value only holds until GetProperties first copies the broker
        /// values.
        /// </summary>
        private Int32 _MeldeZeitraum;
        /// <summary>
        /// Snapshot of the selected period code. It picks the months in UStVAGetListPeriod and the
        /// key date after an Elster transfer, and it is passed to the report-period checks.
        /// </summary>
        private Int32 _Zeitraum;
        /// <summary>
        /// Snapshot of the broker's SonstLeist setting; it only takes part in ApplyChanges' change
        /// detection.
        /// </summary>
        private Int32 _SonstLeist = 1;
        /// <summary>
        /// Snapshot of the broker's MonAbg18a setting. ApplyChanges treats a change of this value
        /// alone differently: it updates the header without refreshing the list.
        /// </summary>
        private Int32 _MonAbg18a = 3;
        /// <summary>
        /// Snapshot of the view mode: 1 is the full single-entry view, 2 and 3 are report views
        /// (see Ansicht). It drives column visibility, the print title and the extra document
        /// fields.
        /// </summary>
        private Int32 _Anzeige = 1;
        /// <summary>
        /// Snapshot of the state. The value 4 switches the item to manual report entry, with its
        /// own header sums, command set and dialog-based editing.
        /// </summary>
        private Int32 _Zustand = 3;
        /// <summary>
        /// Snapshot of the flag that keeps the "Beleg 2" column visible in the single-entry view.
        /// </summary>
        private Boolean _Beleg2 = false;
        /// <summary>
        /// Snapshot of the closing flag. When it is set, a new booking whose fiscal month comes out
        /// as December is redirected to the closing period (Disclosure).
        /// </summary>
        private Boolean _Abschluss = true;
        /// <summary>
        /// Snapshot of the broker's company-code selection; it only takes part in ApplyChanges'
        /// change detection.
        /// </summary>
        private string _Buchungskreise = String.Empty;
        /// <summary>
        /// Snapshot of the accumulation SQL. A non-empty value marks an accumulated report: the
        /// print type gets " (kumuliert)" appended and the UStVA field broker is built in
        /// accumulated mode.
        /// </summary>
        private string _KumKreisSQL = String.Empty;
        /// <summary>
        /// Booking helper. BuchungBearbeiten creates it on first use and reuses it afterwards;
        /// activation, deactivation, a view change and Dispose forward to it.
        /// </summary>
        private ZMBuchen _Buchen;
        /// <summary>
        /// Set once Berichtigung() has run the send-list check, so the check runs at most once per
        /// work item.
        /// </summary>
        private bool _CheckElsterSendeListe;
        /// <summary>
        /// Filled from the user settings when ZMDatabase first builds the database object. It is
        /// passed to ZMDataBase and read by Berichtigung() to choose between the two send-list
        /// checks.
        /// </summary>
        private bool _TsenitMitCsplus;

        /// <summary>
        /// Created on first access by the ElsterAccessBroker property, together with the
        /// plausibility object it reports into.
        /// </summary>
        private ElsterAccessBrokerList _ElsterAccessBroker;
        /// <summary>
        /// Export lines for the current Elster run. ResolveElster fills it; ExportErfolgreich,
        /// SaveDataElster and the plausibility line lookup read it; AusgabeElster clears it at the
        /// end.
        /// </summary>
        private List<ZMExportObjekt> _ExportElsterDaten;

        /// <summary>
        /// Each row links one report type to advance-return figures. Index 0 is matched against the
        /// upper-cased ZM sum type, indices 1 and 2 select the UStVA field and group, and indices 3
        /// and 4 are display labels. "D" and "S" share one group name, so only the field name tells
        /// them apart.
        /// </summary>
        internal List<String[]> ListZuordnungUStVA = new List<string[]>()
        {
            /* {0}=Meldung zusammenfassende Meldung
             * {1}=Zuordnungsname USt-VA für Summenermittlung
             * {2}=Gruppennamen USt-VA für Summenermittlung
             * {3}=Zeilenname des Meldedatensatzes EGZM
             * {4}=Zeilenbezeichner USt-VA
             */
            new string[] { "L", "Kz41B", "121001_USt_LiefSonstLeist", "Lieferungen", "Feld 41" },
            new string[] { "D", "Kz42B", "121001_USt_ErgAngb", "Dreiecksgeschäft", "Feld 42" },
            new string[] { "S", "Kz21B", "121001_USt_ErgAngb", "sonst. Leistungen", "Feld 21" }
        };
        #endregion

        #region ListWorkItemBase Overrides
        /// <summary>
        /// Builds the toolbar and menu command holders once for the work item. Their enabled state
        /// is decided later in ValidateCommandStates, which looks commands up by the keys used
        /// here.
        /// </summary>
        protected override void BuildUpCommands()
        {
            // The base call must come first: it creates the default holders such as Copy and
            // Paste, which the loop then detaches from every default extension site.
            base.BuildUpCommands();
            foreach (string extensionSite in DefaultUIExtensionSites)
            {
                CommandHolders["Copy"].RemoveFromExtensionSite(extensionSite);
                CommandHolders["Paste"].RemoveFromExtensionSite(extensionSite);
                CommandHolders["SeparatorList1"].RemoveFromExtensionSite(extensionSite);
                CommandHolders["SeparatorList2"].RemoveFromExtensionSite(extensionSite);
            }

            // Each drop-down is given three command types, one for each default extension site, so
            // it shows as a menu in one place and as a drop-down button in the others.
            CommandHolders.Add(BuildCommand(CommandTypes.ButtonDropDown, "AnzeigeWechseln", "Ansicht wechseln", 
                ResourceAccess.GetIcon("AccountAssignment"),
                DefaultUIExtensionSites,    
                new Collection<CommandTypes>() 
                { 
                    CommandTypes.Menu,
                    CommandTypes.ButtonDropDown,
                    CommandTypes.ButtonDropDown
                }));

            // The three view entries map to ChangeAnsicht(1), (2) and (3) through their command
            // handlers below.
            CommandHolders["AnzeigeWechseln"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "Einzelansicht", "Einzelansicht (komplett)"));
            CommandHolders["AnzeigeWechseln"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "NurUStIdNr", "Meldungsansicht"));
            CommandHolders["AnzeigeWechseln"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "NurUStIdNrZM", "Meldungsansicht (zu melden)"));

            CommandHolders.Add(BuildCommand(CommandTypes.Separator, "Separator1", string.Empty, null, DefaultUIExtensionSites));

            CommandHolders.Add(BuildCommand(CommandTypes.ButtonDropDown, "Buchen", "Buchung",
                ResourceAccess.GetIcon("TaxAssignment"),
                DefaultUIExtensionSites,    
                new Collection<CommandTypes>() 
                { 
                    CommandTypes.Menu,
                    CommandTypes.ButtonDropDown,
                    CommandTypes.ButtonDropDown
                }));

            // The four booking entries share BuchungBearbeiten, which branches on the caption text
            // passed by each handler.
            CommandHolders["Buchen"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "BuNeuV", "Erfassen (vorläufig)"));
            CommandHolders["Buchen"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "BuNeuE", "Erfassen (endgültig)"));
            CommandHolders["Buchen"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "BuKorr", "Korrigieren"));
            CommandHolders["Buchen"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "BuLoe", "Löschen"));


            CommandHolders.Add(BuildCommand(CommandTypes.Separator, "Separator2", string.Empty, null, DefaultUIExtensionSites));

            //Import
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "ZMImport", "Import", ResourceAccess.GetIcon("Import"), DefaultUIExtensionSites));
            // Import also appears under the "Extras" site, besides the default sites.
            CommandHolders["ZMImport"].AddToExtensionSite("Extras");

            CommandHolders.Add(BuildCommand(CommandTypes.Separator, "Separator3", string.Empty, null, DefaultUIExtensionSites));

            //Elster
            CommandHolders.Add(BuildCommand(CommandTypes.ButtonDropDown, "Elster", "Elster", TaxResourceAccess.GetIcon("Elster"), DefaultUIExtensionSites,
            new Collection<CommandTypes>
            {
                CommandTypes.Menu,
                CommandTypes.ButtonDropDown,
                CommandTypes.ButtonDropDown
            }));

            CommandHolders["Elster"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "//TAX.Elster.Plausi", "Plausibilitätsprüfung"));
            CommandHolders["Elster"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "//TAX.Elster.Export", "Elster Auftragsliste"));
            CommandHolders["Elster"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "//TAX.Elster.Send", "Elster Direktversand"));
            CommandHolders["Elster"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "//Elster.Online.Portal", "Elster Online Portal"));
            CommandHolders["Elster"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "//FormularServer.BFV", "Formularserver BFV"));
            CommandHolders["Elster"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "//TAX.Elster.LogAnzeigen", "Log anzeigen"));

            // The ELMA5 entry is only added when the application is not running with the
            // administrator setup type, so OnELMA5 cannot be reached there.
            if (PelriroApplicationSettings.GetSetupType() != SetupType.Administrator) {
                CommandHolders["Elster"].Commands.Add(BuildCommand(
                    CommandTypes.MenuItem, "Elma5", "BZStOnline-ELMA5 - Bereitstellung für den elektr. Versand"));
            }

            // The ERiC system check entry is only added when a "CheckXML" folder exists below the
            // configured Elster path; otherwise the menu lacks it entirely.
            var settingsPath = new TampaSettings().ElsterPath;

            if (Directory.Exists(settingsPath+"\\CheckXML"))
            {
                CommandHolders["Elster"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "EricSystemCheck", "ERiC Systemcheck"));
            }

            CommandHolders.Add(BuildCommand(CommandTypes.Separator, "Separator4 ", string.Empty, null, DefaultUIExtensionSites));

            //ZMMeldungen
            CommandHolders.Add(BuildCommand(CommandTypes.ButtonDropDown, "ZMMeldungen", "Meldungen anzeigen",
                ResourceAccess.GetIcon("FolderOpened"),
                DefaultUIExtensionSites,    
                new Collection<CommandTypes>() 
                { 
                    CommandTypes.Menu,
                    CommandTypes.ButtonDropDown,
                    CommandTypes.ButtonDropDown
                }));

            // Whether these two entries are enabled depends on the report-period checks in
            // SchaltflaecheMeldungenAnzeigen.
            CommandHolders["ZMMeldungen"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "ZMMeldungenZeitraum", "aktueller Zeitraum"));
            CommandHolders["ZMMeldungen"].Commands.Add(BuildCommand(CommandTypes.MenuItem, "ZMMeldungenJahr", "aktuelles Jahr"));

            CommandHolders.Add(BuildCommand(CommandTypes.Separator, "Separator5", string.Empty, null, DefaultUIExtensionSites));

            //ZMLetzteMeldungLoe
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "ZMLetzteMeldungLoe", "Letzte Meldung löschen",
                ResourceAccess.GetIcon("Delete"), DefaultUIExtensionSites));

            CommandHolders.Add(BuildCommand(CommandTypes.Separator, "Separator6", string.Empty, null, DefaultUIExtensionSites));

            //Abgleich UStVa
            CommandHolders.Add(BuildCommand(CommandTypes.MenuItem, "ZMAbgleichUStVA", "Abgleich UStVA",
                ResourceAccess.GetIcon("EBalanceSheetTool"), DefaultUIExtensionSites));
        }

        /// <summary>
        /// Loads the grid source for the current settings and refreshes the header. GetProperties
        /// runs first so that the snapshot fields, especially _Zustand, match the broker before the
        /// header branch reads them.
        /// </summary>
        protected override Object PrepareDataSource()
        {
            GetProperties();

            _MandantObjekt = ZMDatabase.GetMandantObjekt();

            // SQLGetList reports a row limit through MaxRows. A value of 0 or less builds the grid
            // source without a limit.
            Int32 MaxRows = 0;
            string strSQL = ZMDatabase.SQLGetList(out MaxRows);
            if (MaxRows > 0)
            {
                _DataSource = Database.GenerateGridSource(strSQL, SmartPartInfo.Title, MaxRows);
            }
            else
            {
                _DataSource = Database.GenerateGridSource(strSQL, SmartPartInfo.Title);
            }

            // The header only exists after OnBuiltUp, so a data load before that skips the header
            // update.
            if (_Header != null)
            {
                // In manual state the header shows sums of the manual lines; otherwise it shows
                // the booked sums.
                if (_Zustand == 4)
                {
                    //manuelle ZM-Erfassung. Die Summen werden manuell vergeben
                    RefreshManualZMHeader();
                }
                else
                {
                    // Clearing the cached sums makes SummeIGLDreieck reload them from the database
                    // for this header update.
                    _zmSumme = null;
                    _Header.ListHeaderControls(PropertyBroker, _MandantObjekt.UStIdNr, SummeIGLDreieck, Berichtigung(), Ansicht(), Context.Jahr);
                }
            }
            return _DataSource;
        }

        /// <summary>
        /// Redraws the header from the manual-entry sums, passing the broker's correction flag as 0
        /// or 1. It is used after loading, deleting and saving manual lines.
        /// </summary>
        private void RefreshManualZMHeader()
        {
            _Header.ListHeaderControls(PropertyBroker, _MandantObjekt.UStIdNr, _zmDataBase.GetSummenManuelleZM(),
                Convert.ToInt32(PropertyBroker.Berichtigung), Ansicht(), Context.Jahr);
        }

        /// <summary>
        /// Recomputes every command state after the base logic. The later blocks deliberately
        /// overwrite statuses set earlier: for example, NurUStIdNrZM is set by both helper calls
        /// and then set again in the state block.
        /// </summary>
        protected override void ValidateCommandStates()
        {
            base.ValidateCommandStates();

            // Elster is disabled for years before 2012 and when no client VAT ID is known; the
            // null-conditional also covers a client object that has not been loaded yet.
            if (Context.Jahr < 2012)
            {
                Commands["Elster"].Status = CommandStatus.Disabled;
            }
            else if (String.IsNullOrEmpty(_MandantObjekt?.UStIdNr))
            {
                Commands["Elster"].Status = CommandStatus.Disabled;
            }
            else
            {
                Commands["Elster"].Status = CommandStatus.Enabled;
            }

            // Booking is only offered in view 1, the single-entry view.
            if (_PropertyBroker.Anzeige == 1)
            {
                Commands["Buchen"].Status = CommandStatus.Enabled;
            }
            else
            {
                Commands["Buchen"].Status = CommandStatus.Disabled;
            }

            // Deleting the last report needs an existing last period; GetLetztenZeitraum returns 0
            // when there is none.
            if (ZMDatabase.GetLetztenZeitraum() > 0)
            {
                Commands["ZMLetzteMeldungLoe"].Status = CommandStatus.Enabled;
            }
            else
            {
                Commands["ZMLetzteMeldungLoe"].Status = CommandStatus.Disabled;
            }

            SchaltflaecheMeldungenAnzeigen();
            SchaltflaecheAnzeigeWechseln();

            // Outside manual state the view switch and booking menu are active and the manual list
            // commands (New, Edit, Delete, Import) are hidden.
            if (_Zustand != 4)
            {
                Commands["AnzeigeWechseln"].Status = CommandStatus.Enabled;
                Commands["Einzelansicht"].Status = CommandStatus.Enabled;
                Commands["NurUStIdNr"].Status = CommandStatus.Enabled;
                Commands["NurUStIdNrZM"].Status = CommandStatus.Enabled;
                BuchungsmenueSetzen();
                Commands["New"].Status = CommandStatus.Unavailable;
                Commands["Delete"].Status = CommandStatus.Unavailable;
                Commands["Edit"].Status = CommandStatus.Unavailable;
                Commands["ZMImport"].Status = CommandStatus.Unavailable;
                Commands["Separator3"].Status = CommandStatus.Unavailable;
            }
            else
            {
                // In manual state the view menu is disabled, its entries hidden and booking
                // disabled, while New and Import become available.
                Commands["AnzeigeWechseln"].Status = CommandStatus.Disabled;
                Commands["Einzelansicht"].Status = CommandStatus.Unavailable;
                Commands["NurUStIdNr"].Status = CommandStatus.Unavailable;
                Commands["NurUStIdNrZM"].Status = CommandStatus.Unavailable;
                Commands["BuNeuV"].Status = CommandStatus.Disabled;
                Commands["BuNeuE"].Status = CommandStatus.Disabled;
                Commands["BuKorr"].Status = CommandStatus.Disabled;
                Commands["BuLoe"].Status = CommandStatus.Disabled;
                Commands["New"].Status = CommandStatus.Enabled;
                Commands["ZMImport"].Status = CommandStatus.Enabled;
                // Edit and Delete need at least one selected row; a null or empty selection
                // disables both.
                if (SelectedRows == null || SelectedRows.Length == 0)
                {
                    Commands["Edit"].Status = CommandStatus.Disabled;
                    Commands["Delete"].Status = CommandStatus.Disabled;
                }
                else
                {
                    Commands["Delete"].Status = CommandStatus.Enabled;
                    Commands["Edit"].Status = CommandStatus.Enabled;
                }
                Commands["Separator3"].Status = CommandStatus.Enabled;

            }
            // Clipboard commands are always hidden for this list.
            Commands["Copy"].Status = CommandStatus.Unavailable;
            Commands["Cut"].Status = CommandStatus.Unavailable;
            Commands["Paste"].Status = CommandStatus.Unavailable;
        }

        /// <summary>
        /// Sets a row appearance rule and column visibility for the loaded band. Columns that only
        /// carry keys for booking and correction (PSId, Jahr, WJId, BusId, Monat, Abschluss) stay
        /// in the data but are hidden.
        /// </summary>
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            // The appearance rule receives the view mode and whether any report period exists yet.
            e.Bands[0].AppearanceRules.Add(new ViewAppearanceRule(_Anzeige, (ZMDatabase.GetLetztenZeitraum() != 0)));
            e.Bands[0].Columns["PSId"].Hidden = true;
            e.Bands[0].Columns["Jahr"].Hidden = true;
            e.Bands[0].Columns["WJId"].Hidden = true;
            e.Bands[0].Columns["BusId"].Hidden = true;
            e.Bands[0].Columns["Monat"].Hidden = true;
            // "Beleg 2" is hidden unless the snapshot flag asks for it; views other than 1 hide it
            // again further down in any case.
            if (_Beleg2 == false)
            {
                e.Bands[0].Columns["Beleg 2"].Hidden = true;
            }
            e.Bands[0].Columns["Abschluss"].Hidden = true;
            e.Bands[0].Columns["GrpWechselEinzel"].Hidden = true;
            e.Bands[0].Columns["Mandant"].Hidden = true;
            // Report views hide the booking detail columns. The reported amount and "Gemeldet"
            // columns only make sense once a report period exists.
            if (_Anzeige != 1)
            {
                e.Bands[0].Columns["Beleg 2"].Hidden = true;
                e.Bands[0].Columns["Beleg"].Hidden = true;
                e.Bands[0].Columns["Datum"].Hidden = true;
                e.Bands[0].Columns["Gegen-Kto"].Hidden = true;
                e.Bands[0].Columns["Konto"].Hidden = true;
                e.Bands[0].Columns["Skonto-Kto"].Hidden = true;
                e.Bands[0].Columns["StS"].Hidden = true;
                e.Bands[0].Columns["Zustand"].Hidden = true;
                e.Bands[0].Columns["Typ"].Alignment = HorizontalAlignment.Center;
                // Without any earlier report both reported columns are hidden; view 3 hides only
                // "Gemeldet"; other report views center it.
                if (ZMDatabase.GetLetztenZeitraum() == 0)
                {
                    e.Bands[0].Columns["Betrag gemeldet"].Hidden = true;
                    e.Bands[0].Columns["Gemeldet"].Hidden = true;
                }
                else if (_PropertyBroker.Anzeige == 3)
                {
                    e.Bands[0].Columns["Gemeldet"].Hidden = true;
                }
                else
                {
                    e.Bands[0].Columns["Gemeldet"].Alignment = HorizontalAlignment.Center;
                }
            }
            else
            {
                // "Mandant" is shown in the single view only for accumulated reports, where rows
                // can come from several clients.
                if (!(string.IsNullOrEmpty(_PropertyBroker.KumKreisSQL)))
                {
                    e.Bands[0].Columns["Mandant"].Hidden = false;
                }
                e.Bands[0].Columns["Betrag gemeldet"].Hidden = true;
                e.Bands[0].Columns["Gemeldet"].Hidden = true;
                e.Bands[0].Columns["Beleg"].Alignment = HorizontalAlignment.Right;
                e.Bands[0].Columns["Beleg 2"].Alignment = HorizontalAlignment.Right;
                e.Bands[0].Columns["Datum"].Alignment = HorizontalAlignment.Right;
                // The "#" format prints account numbers as bare digits without group separators.
                e.Bands[0].Columns["Gegen-Kto"].Format = "#";
                e.Bands[0].Columns["Gegen-Kto"].Alignment = HorizontalAlignment.Right;
                e.Bands[0].Columns["Konto"].Format = "#";
                e.Bands[0].Columns["Konto"].Alignment = HorizontalAlignment.Right;
                e.Bands[0].Columns["Skonto-Kto"].Format = "#";
                e.Bands[0].Columns["Skonto-Kto"].Alignment = HorizontalAlignment.Right;
                e.Bands[0].Columns["StS"].Alignment = HorizontalAlignment.Right;
                e.Bands[0].Columns["Zustand"].Alignment = HorizontalAlignment.Center;
                e.Bands[0].Columns["Typ"].Alignment = HorizontalAlignment.Center;
            }
        }
        #endregion

        #region Public override members
        /// <summary>
        /// Creates the header control and shows it in the header workspace. PrepareDataSource and
        /// GetPrintData check _Header for null because they can run before this.
        /// </summary>
        public override void OnBuiltUp(string id)
        {
            base.OnBuiltUp(id);
            _Header = new ListHeader();
            Workspaces["ListWorkItem_Header"].Show(_Header);
        }

        /// <summary>
        /// Returning false turns off the base check for an existing financial year; other parts of
        /// this class fall back to the document year when none exists.
        /// </summary>
        public override Boolean CheckFinancialYearExistence
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Disposes the booking helper, if one was created, before the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(_Buchen != null)
            {
                _Buchen.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Protected "override" properties in order to suppress base-behavour

        /// <summary>
        /// The header gets 160 pixels only when the reporting-period kind is 2 and the year is 2012
        /// or later; every other case gets 120.
        /// </summary>
        protected override Int32 HeaderWorkspaceHeight
        {
            get
            {
                if (Context != null)
                {
                    if (Context.Jahr < 2012)
                    {
                        return 120;
                    }
                }
                if (_MeldeZeitraum == 2)
                {
                    return 160;
                }
                return 120;
            }
        }

        /// <summary>
        /// Hides the booking helper's form while this item is inactive.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            HideForm();
        }

        /// <summary>
        /// Shows the booking helper's form again and re-enables multi-selection on the view.
        /// </summary>
        protected override void OnActivated()
        {
            base.OnActivated();
            ShowForm();
        }

        /// <summary>
        /// Opens the edit path for the current selection. An empty selection does nothing.
        /// </summary>
        protected override void Edit(DataGridRow[] selectedRows)
        {            
            if (selectedRows.Length == 0)
            {
                return;
            }

            // Manual state edits the line in the dialog. Otherwise a correction booking starts,
            // but only when BuchungKorrigieren allows the current row.
            if (_Zustand == 4)
            {
                Present(ref _ZMDialog, selectedRows);
            }
            else
            {
                if (selectedRows.Length != 0 && BuchungKorrigieren())
                {
                    BuchungBearbeiten("Korrigieren");
                }
            }
        }

        /// <summary>
        /// Builds help for the client-accounting help file in the help path; the topic id comes
        /// from HilfeParameter.
        /// </summary>
        protected override HelpContext GetDefaultHelpContext(Boolean helpForDocumentCalled)
        {
            HelpContext helpCon = new HelpContext()
                {
                    Command = HelpNavigator.TopicId,
                    Url = Path.Combine(new TampaSettings().HelpPath, ResourceAccess.GetText("Help_File_Finanzbuchhaltung")),
                    Parameter = HilfeParameter(helpForDocumentCalled)
                };
            return helpCon;
        }

        /// <summary>
        /// Returns "460" when help for the document is requested and "579" in all other cases,
        /// including when the property pages are focused.
        /// </summary>
        private string HilfeParameter(bool HilfeDokument)
        {
            if(HilfeDokument == true)
            {
                return "460";
            }
            if (_PropertyPages != null)
            {
                foreach (var page in _PropertyPages)
                {
                    if(page.CanFocus)
                    {
                        if (page.PageKey == "Dokument")
                        {
                            return "579";
                        }
                        if (page.PageKey == "Buchungskreise")
                        {
                            return "579";
                        }
                        if (page.PageKey == "Kumulierung")
                        {
                            return "579";
                        }
                    }
                }
            }
            return "579";
        }
        #endregion

        #region Protected members
        /// <summary>
        /// New opens the dialog with no row, so PresentParameters fills it with an empty record.
        /// </summary>
        protected override void New()
        {
            Present(ref _ZMDialog, null);
        }

        /// <summary>
        /// Shows the manual-entry dialog for a row, or for a new record when selectedRow is null.
        /// The first call creates and shows the dialog; later calls reuse the open one. Passing the
        /// field by ref lets the method store the newly created dialog in _ZMDialog.
        /// </summary>
        private void Present(ref ManualInputDialog dial, DataGridRow[] selectedRow)
        {
            // Reset before the dialog is set up; OnViewReady sets it again once the view is ready.
            _ViewReady = false;

            if (dial == null)
            {
                dial = SmartParts.AddNew<ManualInputDialog>();

                PresentParameters(dial, selectedRow);

                // Record navigation and preview are hidden while the dialog is first opened.
                Commands["View_NavigateLast"].Status = CommandStatus.Unavailable;
                Commands["View_NavigateFirst"].Status = CommandStatus.Unavailable;
                Commands["View_NavigateNext"].Status = CommandStatus.Unavailable;
                Commands["View_NavigatePrevious"].Status = CommandStatus.Unavailable;
                Commands["View_Preview"].Status = CommandStatus.Unavailable;
                
                // When ZMDataBase reports the Brexit case, "GB" is added to the country codes the
                // dialog rejects.
                if (_zmDataBase.Brexit())
                {
                    dial.InvalidCountryCodes.Add("GB");
                }

                Show(dial);
            }
            else
            {
                // For a dialog that is already open, data is loaded again and OnViewReady is
                // called directly, because no new Show happens that would raise it.
                PresentParameters(dial, selectedRow);

                OnViewReady(dial);
            }
        }

        /// <summary>
        /// Fills the dialog from the first selected row, or with a blank record, and then hands it
        /// the shared database object.
        /// </summary>
        private void PresentParameters(ManualInputDialog dial, DataGridRow[] selectedRow)
        {
            if (selectedRow != null && selectedRow.Length != 0)
            {
                string strType = selectedRow[0].Cells["Typ"].Value.ToString();
                // The type letter in the row is mapped to the dictionary keys: L is 0, S is 1, D
                // is 2. Any other letter keeps the default key 0.
                KeyValuePair<Int32, String> type = new KeyValuePair<int,string>(0, Dictionaries.ZMTypeDictionary[0]);
                switch (strType)
                {
                    case "L":
                        type = new KeyValuePair<Int32, String>(0, Dictionaries.ZMTypeDictionary[0]);
                        break;
                    case "S":
                        type = new KeyValuePair<Int32, String>(1, Dictionaries.ZMTypeDictionary[1]);
                        break;
                    case "D":
                        type = new KeyValuePair<Int32, String>(2, Dictionaries.ZMTypeDictionary[2]);
                        break;
                }
                String USTID = selectedRow[0].Cells["Umsatzsteuer-IdNr."].Value.ToString();
                // The casts expect the grid cells to hold a decimal Betrag and int IDs; a
                // different cell type throws an InvalidCastException here.
                Decimal Betrag = (Decimal)selectedRow[0].Cells["Betrag"].Value;
                int ID = (Int32)selectedRow[0].Cells["ID"].Value;

                ZMDataObject Data_Data = new ZMDataObject((Int32)selectedRow[0].Cells["Id_Data"].Value, ID, USTID, Betrag, type);
                dial.InitData(Data_Data);
            }
            else
            {
                KeyValuePair<Int32, String> type = new KeyValuePair<int, string>(0, Dictionaries.ZMTypeDictionary[0]);
                String USTID = "";
                Decimal Betrag = new Decimal();
                // -99999 is used as both record id and period id of a record that does not exist
                // yet; ImportXMLData passes the same value for new rows.
                int ID = -99999;
                ZMDataObject Data_Data = new ZMDataObject(-99999, ID, USTID, Betrag, type);
                dial.InitData(Data_Data);
            }
            // The dialog receives the database by reference to this item's field, so it works on
            // the same ZMDataBase instance.
            dial.SetDataBase(ref _zmDataBase);
        }

        /// <summary>
        /// Ignores views other than the manual dialog. When the dialog is open it marks it ready
        /// and replays the active-row change, so the dialog follows the current grid row.
        /// </summary>
        protected override void OnViewReady(BaseEditView view)
        {
            if (_ZMDialog == null)
            {
                return;
            }

            _ViewReady = true;

            OnActiveRowChanged(View, EventArgs.Empty);
        }

        /// <summary>
        /// Dropping the reference makes the next Present create a fresh dialog.
        /// </summary>
        protected override void OnViewClosed(BaseEditView view)
        {
            _ZMDialog = null;
        }

        /// <summary>
        /// Deletes the manual data records of the selected rows and redraws the manual header.
        /// Returns false only when no selection exists.
        /// </summary>
        protected override bool Delete(DataGridRow[] selectedRows)
        {
            if(SelectedRows != null)
            {
                foreach(DataGridRow row in SelectedRows)
                {
                    int DataID= (Int32)row.Cells["Id_Data"].Value;
                    _zmDataBase.DeleteData(DataID);
                }
                // When every visible row was selected, the period is left empty, so the empty
                // manual report is removed as well.
                if (View.Rows.Count == selectedRows.Length)
                {
                    _zmDataBase.Delete_Empty_Manual_ZM();
                }

                RefreshManualZMHeader();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the dialog's current data into the grid row after a save; without an open dialog
        /// nothing is copied.
        /// </summary>
        protected override void UpdateRow(Object row)
        {
            if (_ZMDialog == null)
            {
                return;
            }

            DataRow dataRow = row as DataRow;

            UpdateRowElements(dataRow);
        }

        /// <summary>
        /// Copies ids, client, year, VAT ID and amount from the dialog, and converts the type key
        /// back to the letter used in the Typ column.
        /// </summary>
        private void UpdateRowElements(DataRow dataRow)
        {
            dataRow["Id_Data"] = _ZMDialog.Data.ID;
            dataRow["PSId"] = Context.PersonId;
            dataRow["ID"] = _ZMDialog.Data.ID_Zeitraum;
            dataRow["Jahr"] = Context.Jahr;
            dataRow["Umsatzsteuer-IdNr."] = _ZMDialog.Data.UmsatzsteuerID;
            dataRow["Betrag"] = _ZMDialog.Data.Betrag;
            // Keys 0, 1 and 2 become L, S and D, the reverse of the mapping in PresentParameters;
            // any other key leaves the Typ cell unchanged.
            switch (_ZMDialog.Data.Type.Key)
            {
                case 0: // Lieferungen (im Inland steuerpflichtig)
                    dataRow["Typ"] = "L";
                    break;
                case 1:
                    dataRow["Typ"] = "S"; // sonstige Leistung an einen
                                          // Steuerpflichtigen
                    break;
                case 2: // ig. Dreiecksgeschäft
                    dataRow["Typ"] = "D";
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// A new info object with the fixed title is built on each access. The title also names the
        /// grid source and the edit window.
        /// </summary>
        public override ISmartPartInfo SmartPartInfo
        {
            get
            {
                return new ExtendedTabSmartPartInfo { Title = "Zusammenfassende Meldung" };
            }
        }

        /// <summary>
        /// The edit window is a non-modal fixed dialog centered on its parent, without minimize or
        /// maximize buttons.
        /// </summary>
        protected override WindowSmartPartInfo EditSmartPartInfo
        {
            get
            {
                WindowSmartPartInfo windowSmartPartInfo = new WindowSmartPartInfo();

                windowSmartPartInfo.MinimizeBox = false;
                windowSmartPartInfo.MaximizeBox = false;
                windowSmartPartInfo.Modal = false;
                windowSmartPartInfo.Title = SmartPartInfo.Title;

                // The start position and border style are passed as keys. Any "AcceptButton" key
                // is removed from the keys afterwards.
                windowSmartPartInfo.Keys.Add(new KeyValuePair<string, object>("StartPosition", FormStartPosition.CenterParent));
                windowSmartPartInfo.Keys.Add(new KeyValuePair<string, object>("FormBorderStyle", FormBorderStyle.FixedDialog));

                (windowSmartPartInfo.Keys as IDictionary<string, object>).Remove("AcceptButton");

                return windowSmartPartInfo;
            }
        }
        #endregion

        #region Druckausgabe
        /// <summary>
        /// Builds one browser print section from the visible data rows and adds document
        /// information such as employee, client, office, address, period and report type, which the
        /// print layout can use.
        /// </summary>
        public override List<ISection> GetPrintData()
        {
            List<ISection> sections = new List<ISection>();

            // GetOutputRows always returns a list, so a section is always built, even when it has
            // no rows.
            IEnumerable<DataGridRow> rows = GetOutputRows();
            if (rows != null)
            {
                string title = "Zusammenfassende Meldung Einzel";
                string Meldungstyp = string.Empty;
                // View 1 prints with the "Einzel" title, every other view with the plain title.
                if (_Anzeige != 1)
                {
                    title = "Zusammenfassende Meldung";
                }
                BrowserPrintSection browserSection = new BrowserPrintSection(title, rows);

                // The extra fields are only added when the section's document information is a
                // NamedValueCollection.
                if ((browserSection.DocumentInformations as NamedValueCollection) != null)
                {
                    if (Cache.Employees.DefaultEmployee != null)
                    {
                        (browserSection.DocumentInformations as NamedValueCollection).Add<string>("MitarbeiterName", Cache.Employees.DefaultEmployee.PersonalData.FullName);
                    }
                    if (Cache.Clients.Client != null)
                    {
                        string MandantName = Cache.Clients.Client.PersonalData.FullName;
                        // For client types 1 and 2, or an empty personal name, the company name is
                        // used as the client name when a company exists. GetMandantname applies
                        // the same rule.
                        if (String.IsNullOrEmpty(MandantName) || (Cache.Clients.Client.Mandantentyp == 2)
                            || (Cache.Clients.Client.Mandantentyp == 1))
                        {
                            if (Cache.Clients.Company != null)
                            {
                                MandantName = Cache.Clients.Company.Name;
                            }
                        }
                        (browserSection.DocumentInformations as NamedValueCollection).Add<string>("MandantName", MandantName);
                        if (Cache.Clients.Client.Office != null)
                        {
                            (browserSection.DocumentInformations as NamedValueCollection).Add<string>("KanzleiName", Cache.Clients.Client.Office.Name);
                        }
                        else
                        {
                            (browserSection.DocumentInformations as NamedValueCollection).Add<string>("KanzleiName", MandantName);
                        }
                        if (_MandantObjekt != null)
                        {
                            (browserSection.DocumentInformations as NamedValueCollection).Add<int>("MandantNr", _MandantObjekt.MandantNr);
                            (browserSection.DocumentInformations as NamedValueCollection).Add<string>("MandantAdresse", _MandantObjekt.StrasseHausnummer + ", " + _MandantObjekt.PLZ + " " + _MandantObjekt.Ort);
                        }
                        if (_Header != null)
                        {
                            (browserSection.DocumentInformations as NamedValueCollection).Add<string>("Zeitraum", _Header.HeaderControl(0) + " " + Context.Jahr.ToString());
                            // Report type: years before 2012 use the stored form data text. Manual
                            // state uses the broker flag (Berichtigung or Erstmeldung). Otherwise,
                            // when a correction is being created, the text comes from header
                            // control 7.
                            if (Context.Jahr < 2012)
                            {
                                Meldungstyp = "Gespeicherte Daten aus dem Dokument EGZM-Meldeformular";
                            }
                            else if (_PropertyBroker.Zustand == 4)
                            {
                                if (_PropertyBroker.Berichtigung == true)
                                {
                                    Meldungstyp = "Berichtigung";
                                }
                                else
                                {
                                    Meldungstyp = "Erstmeldung";
                                }
                            }
                            else
                            {
                                if (ZMDatabase.Berichtigung.Erstellen == true)
                                {
                                    Meldungstyp = _Header.HeaderControl(7);
                                }
                                else
                                {
                                    Meldungstyp = "Erstmeldung";
                                }
                            }
                            // An accumulated report appends " (kumuliert)" to whichever type text
                            // was chosen.
                            if (!string.IsNullOrEmpty(_KumKreisSQL))
                            {
                                Meldungstyp = Meldungstyp + " (kumuliert)";
                            }
                            (browserSection.DocumentInformations as NamedValueCollection).Add<string>("Meldungstyp", Meldungstyp);
                        }
                        // The single view adds the "Beleg 2" flag and a "K" marker for
                        // accumulation; an empty string means no accumulation.
                        if (_Anzeige == 1)
                        {
                            (browserSection.DocumentInformations as NamedValueCollection).Add<string>("MitBeleg2", _Beleg2.ToString());
                            if (!string.IsNullOrEmpty(_KumKreisSQL))
                            {
                                (browserSection.DocumentInformations as NamedValueCollection).Add<string>("Kumulierung", "K");
                            }
                            else
                            {
                                (browserSection.DocumentInformations as NamedValueCollection).Add<string>("Kumulierung", string.Empty);
                            }
                        }
                        // Report views add "B" when a correction is being created and "M"
                        // otherwise.
                        if (PropertyBroker.Anzeige != 1)
                        {
                            if (ZMDatabase.Berichtigung.Erstellen == true)
                            {
                                (browserSection.DocumentInformations as NamedValueCollection).Add<string>("Berichtigung", "B");
                            }
                            else
                            {
                                (browserSection.DocumentInformations as NamedValueCollection).Add<string>("Berichtigung", "M");
                            }
                        }
                    }
                }
                sections.Add(browserSection);
            }
            return sections;
        }
        #endregion

        #region ISupportsProperty
        /// <summary>
        /// Builds the three property pages on first access and keeps them until OnClosed discards
        /// them.
        /// </summary>
        public List<PropertyView> Pages
        {
            get
            {
                if (_PropertyPages == null)
                {
                    GetPropertyPages(_PropertyPages = new List<PropertyView>());
                }

                return _PropertyPages;
            }
        }

        /// <summary>
        /// Adds the general page, the company-code page and the accumulation page, in that order.
        /// Each learns whether a default financial year exists.
        /// </summary>
        private void GetPropertyPages(List<PropertyView> pages)
        {
            if (pages != null)
            {
                bool FinancialYear = Cache.Clients.FinancialYears.GetDefault != null;
                ZMPropertyPage propertyView = new ZMPropertyPage(PropertyBroker, Context.PersonId, Context.Jahr, ZMDatabase, FinancialYear);
                pages.Add(propertyView);
                // The company-code page receives the codes valid in the default financial or
                // document year, and whether the report uses company codes.
                ZMPropertyPageBK propertyView2 = new ZMPropertyPageBK(PropertyBroker, BKListe, ZMDatabase.MitBuchungskreisen(), FinancialYear);
                pages.Add(propertyView2);
                // The accumulation page is told whether the file type is 2, and receives the
                // sources from Kumulierungskreise, which may be null.
                ZMPropertyPageKum propertyView3 = new ZMPropertyPageKum(PropertyBroker, Kumulierungskreise, Context.Aktentyp == 2, FinancialYear);
                pages.Add(propertyView3);
            }
        }

        /// <summary>
        /// The date range comes from the default financial year, or from the default document year
        /// when no financial year exists.
        /// </summary>
        private CompanyCodeSource BKListe
        {
            get
            {
                DateTime datefrom;
                DateTime dateto;
                if (Cache.Clients.FinancialYears.GetDefault == null)
                {
                    datefrom = Cache.Clients.DocumentYears.GetDefault.TimeFrom;
                    dateto = Cache.Clients.DocumentYears.GetDefault.TimeTo;
                }
                else
                {
                    datefrom = Cache.Clients.FinancialYears.GetDefault.TimeFrom;
                    dateto = Cache.Clients.FinancialYears.GetDefault.TimeTo;
                }
                return new CompanyCodeSource(Context.PersonId, Services.Get<Database>())
                {
                    DateFrom = datefrom,
                    DateUntil = dateto
                };
            }
        }

        /// <summary>
        /// Returns accumulation sources only for years after 2011 and a positive person id: the
        /// accounting source followed by a turnover-tax source. In every other case it returns
        /// null.
        /// </summary>
        private IEnumerable<AccumulationSourceBase> Kumulierungskreise
        {
            get
            {
                if (Context.Jahr > 2011)
                {
                    if (Context.PersonId > 0)
                    {
                        TurnoverTaxAccumulationSource value = new TurnoverTaxAccumulationSource(Context.PersonId, Context.Jahr, 1, Services.Get<Database>(), new TurnoverTaxAccumulationMandatorSelectionDataSource(Services.Get<Database>(), Context.MitId, Context.PersonId), true);
                        return new List<AccumulationSourceBase>(PelriroKumulierung)
                        {
                            value
                        };
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A one-element list with the accounting accumulation source for the current person and
        /// year.
        /// </summary>
        private IEnumerable<AccumulationSourceBase> PelriroKumulierung
        {
            get
            {
                return new List<AccumulationSourceBase>
                {
                    new AccountingAccumulationSource(Context.PersonId, Context.Jahr, Services.Get<Database>())
                };
            }
        }

        /// <summary>
        /// True as soon as any property page reports errors.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                foreach (var propertyPage in _PropertyPages)
                {
                    if (propertyPage.HasErrors == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Passes the close result on to the properties handling, then terminates the pages and
        /// drops them, so the next Pages access builds new ones.
        /// </summary>
        public void OnClosed(bool permitted)
        {
            (this as ISupportsProperties).OnClosed(permitted, Context.PersonId);
            _PropertyPages.Terminate();
            _PropertyPages = null;
         }

        /// <summary>
        /// Saves the manual line from the dialog. It fails when the VAT ID check fails or when the
        /// same VAT ID and type already exist; otherwise it upserts the record and redraws the
        /// header.
        /// </summary>
        public override bool Persist()
        {
            if(_ZMDialog.CheckUStID() == false)
            {
                return false;
            }

            Int32 ReturnFlag = 1;
            // An empty list means no manual period exists yet, so one is inserted; otherwise the
            // period id is taken from the first grid row.
            if (View.Rows.Count == 0)
            {
                //Neuen Zeitraum anlegen
                _ZMDialog.Data.ID_Zeitraum = _zmDataBase.InsertZeitraum(0, 0, true);
            }
            else
            {
                //Zeitraum wird aus der View entnommen
                _ZMDialog.Data.ID_Zeitraum = (Int32)View.Rows[0].Cells["ID"].Value;
            }

            // Nachsehen, ob Datensatz mit UStID-Nr und Typ bereits vorhanden
            ZMDataObject data = _ZMDialog.Data;
            // ReturnFlag starts at 1 and is only lowered through the ref parameter; any value
            // above 0 afterwards is treated as a duplicate.
            _zmDataBase.CheckUStIDAndTypeOK(_ZMDialog.Data, ref ReturnFlag);
            if (ReturnFlag > 0)
            {
                MessageBox.Show("Die Daten konnten nicht gespeichert werden, da ein Datensatz mit\r\n\r\nUmsatzsteuer ID: " + 
                    data.UmsatzsteuerID + "\r\n\r\nund\r\n\r\nTyp: " + data.Type.Value.ToString() 
                    + "\r\n\r\nbereits vorhanden ist.", "Doppelte UStID-Nr. + Typ", MessageBoxButtons.OK);
                return false;
            }

            // The amount is cast to Int32, which drops the fraction toward zero: 123.99 is stored
            // as 123. A non-negative returned id is written back so that later saves update the
            // same record.
            Int32 Id = _zmDataBase.UpsertManualDataForZM(data.ID, data.ID_Zeitraum, data.UmsatzsteuerID, (Int32)data.Betrag, data.Type.Key, true);
            if (Id >= 0)
            {
                _ZMDialog.Data.ID = Id;
            }
            RefreshManualZMHeader();

            return true;
        }

        /// <summary>
        /// Saves the property pages, then compares the broker with the snapshot fields before
        /// copying the new values over them. The comparison must come first, because the copy makes
        /// both sides equal.
        /// </summary>
        public void ApplyChanges()
        {
            (_PropertyPages as IEnumerable<PropertyView>).PersistsPropertyPages();
            
            bool changedValue = false;
            bool changedValue2 = false;
            // A change of MonAbg18a alone only redraws the header. Any other change clears this
            // flag again, because the full refresh covers the header too.
            if (_MonAbg18a != PropertyBroker.MonAbg18a)
            {
                changedValue2 = true;
            }
            if ((_MeldeZeitraum != _PropertyBroker.MeldeZeitraum) || (_Zeitraum != _PropertyBroker.Zeitraum) || (_Anzeige != _PropertyBroker.Anzeige) 
                || (_Zustand != _PropertyBroker.Zustand) || (_Beleg2 != _PropertyBroker.Beleg2) 
                || (_SonstLeist != _PropertyBroker.SonstLeist) || (_Anzeige != _PropertyBroker.Anzeige) || (_Abschluss != _PropertyBroker.Abschluss) 
                || (_Buchungskreise != _PropertyBroker.CompanyCode) || (_KumKreisSQL != _PropertyBroker.KumKreisSQL) || (_Berichtigung != _PropertyBroker.Berichtigung))
            {
                changedValue = true;
                changedValue2 = false;
            }

            // From here on the snapshot fields match the broker, until the next ApplyChanges or
            // GetProperties.
            _MeldeZeitraum = _PropertyBroker.MeldeZeitraum;
            _Zeitraum = _PropertyBroker.Zeitraum;
            _SonstLeist = _PropertyBroker.SonstLeist;
            _MonAbg18a = _PropertyBroker.MonAbg18a;
            _Anzeige = _PropertyBroker.Anzeige;
            _Zustand = _PropertyBroker.Zustand;
            _Beleg2 = _PropertyBroker.Beleg2;
            _Abschluss = _PropertyBroker.Abschluss;
            _Buchungskreise = PropertyBroker.CompanyCode;
            _KumKreisSQL = PropertyBroker.KumKreisSQL;
            _Berichtigung = PropertyBroker.Berichtigung;

            // Recomputes command states and reloads the list for changes that affect the data.
            if (changedValue == true)
            {
                ValidateCommandStates();
                Refresh();
            }
            if ((changedValue2) && (_Header != null))
            {
                _Header.ListHeaderControls(PropertyBroker, _MandantObjekt.UStIdNr, SummeIGLDreieck, Berichtigung(), Ansicht(), Context.Jahr);
            }
        }

        /// <summary>
        /// Maps the broker view number to the header text. 4 is the manual entry, and any unknown
        /// value falls back to "Einzelansicht".
        /// </summary>
        private string Ansicht()
        {
            switch (PropertyBroker.Anzeige)
            {
                case 1:
                    return "Einzelansicht (komplett)";
                case 2:
                    return "Meldungsansicht";
                case 3:
                    return "Meldungsansicht (zu melden)";
                case 4:
                    return "Manuelle Erfassung";
                default:
                    return "Einzelansicht";

            }
        }

        /// <summary>
        /// The broker supplies default property values for the current property set.
        /// </summary>
        public PropertyList DefaultProperties
        {
            get
            {
                return PropertyBroker.GetDefaultProperties(Properties.Properties);
            }
        }

        /// <summary>
        /// Copies every broker setting into the snapshot fields without comparing them.
        /// PrepareDataSource calls it before each load.
        /// </summary>
        private void GetProperties()
        {
            _MeldeZeitraum = PropertyBroker.MeldeZeitraum;
            _Zeitraum = PropertyBroker.Zeitraum;
            _SonstLeist = PropertyBroker.SonstLeist;
            _MonAbg18a = PropertyBroker.MonAbg18a;
            _Anzeige = PropertyBroker.Anzeige;
            _Zustand = PropertyBroker.Zustand;
            _Abschluss = PropertyBroker.Abschluss;
            _Beleg2 = PropertyBroker.Beleg2;
            _Buchungskreise = PropertyBroker.CompanyCode;
            _KumKreisSQL = PropertyBroker.KumKreisSQL;
            _Berichtigung = PropertyBroker.Berichtigung;
        }
        #endregion

        #region Elster
        /// <summary>
        /// Each Elster command handler passes its output kind on to ElsterAusgabe, which first
        /// checks the preliminary-booking settings for list export and direct send.
        /// </summary>
        [CommandHandler("EricSystemCheck")]
        public void OnEricSystemCheck(object sender, System.EventArgs e)
        {
            ElsterAusgabe((Int32)Enums.OnlineAusgabeEnum.EricSystemCheck);
        }


        [CommandHandler("//TAX.Elster.Export")]
        public void OnElsterExport(object sender, System.EventArgs e)
        {
            ElsterAusgabe((Int32)Enums.OnlineAusgabeEnum.ElsterVersendeListe);
        }

        [CommandHandler("//TAX.Elster.Send")]
        public void OnElsterSenden(object sender, System.EventArgs e)
        {
            ElsterAusgabe((Int32)Enums.OnlineAusgabeEnum.ElsterDirekt);
        }

        [CommandHandler("//TAX.Elster.Plausi")]
        public void OnElsterPlausi(object sender, System.EventArgs e)
        {
            ElsterAusgabe((Int32)Enums.OnlineAusgabeEnum.Plausipruefeung);
        }

        [CommandHandler("//TAX.Elster.LogAnzeigen")]
        public void OnElsterLogAnzeigen(object sender, EventArgs e)
        {
            // Opens the ERiC log from the Elster log path, and only when the file exists; a
            // missing log does nothing.
            string fileName = Path.Combine(Utilities.BuildElsterLogPath(), "Eric.log");

            if (File.Exists(fileName))
            {
                Process process = new Process();
                process.StartInfo.FileName = fileName;
                process.Start();
            }
        }

        /// <summary>
        /// The portal, form server and ELMA5 handlers use OnlineAusgabe instead of the Elster
        /// broker.
        /// </summary>
        [CommandHandler("//Elster.Online.Portal")]
        public void OnElsterOnlinePortal(object sender, System.EventArgs e)
        {
            OnlineAusgabe((Int32)Enums.OnlineAusgabeEnum.OnlinePortal);
        }

        [CommandHandler("//FormularServer.BFV")]
        public void OnFormularServer(object sender, System.EventArgs e)
        {
            OnlineAusgabe((Int32)Enums.OnlineAusgabeEnum.FormularServer);
        }

        [CommandHandler("Elma5")]
        public void OnELMA5(object sender, System.EventArgs e)
        {
            OnlineAusgabe((Int32)Enums.OnlineAusgabeEnum.ELMA5);
        }

        /// <summary>
        /// The three view handlers set view 1, 2 or 3 through ChangeAnsicht.
        /// </summary>
        [CommandHandler("Einzelansicht")]
        public void OnEinzelansicht(object sender, System.EventArgs e)
        {
            ChangeAnsicht(1);
        }

        [CommandHandler("NurUStIdNr")]
        public void OnNurUstIdNr(object sender, System.EventArgs e)
        {
            ChangeAnsicht(2);
        }

        [CommandHandler("NurUStIdNrZM")]
        public void OnNurUstIdNrZM(object sender, System.EventArgs e)
        {
            ChangeAnsicht(3);
        }

        /// <summary>
        /// Each booking handler passes the caption that BuchungBearbeiten switches on, so these
        /// strings must match its case labels exactly.
        /// </summary>
        [CommandHandler("BuNeuV")]
        public void OnBuNeuV(object sender, System.EventArgs e)
        {
            BuchungBearbeiten("Erfassen (vorläufig)");
        }

        [CommandHandler("BuNeuE")]
        public void OnBuNeuE(object sender, System.EventArgs e)
        {
            BuchungBearbeiten("Erfassen (endgültig)");
        }

        [CommandHandler("BuKorr")]
        public void OnBUKorr(object sender, System.EventArgs e)
        {
            BuchungBearbeiten("Korrigieren");
        }

        [CommandHandler("BuLoe")]
        public void OnBuLoe(object sender, System.EventArgs e)
        {
            BuchungBearbeiten("Löschen");
        }

        /// <summary>
        /// Opens the list of issued reports, either for the current period or for the whole year.
        /// </summary>
        [CommandHandler("ZMMeldungenZeitraum")]
        public void OnShowZMMeldungZeitraum(object sender, System.EventArgs e)
        {
            ShowZMMeldungen(Enums.ListMeldungenEnum.AktuellerZeitraum);
        }

        [CommandHandler("ZMMeldungenJahr")]
        public void OnShowZMMeldungJahr(object sender, System.EventArgs e)
        {
            ShowZMMeldungen(Enums.ListMeldungenEnum.GanzesJahr);
        }

        [CommandHandler("ZMLetzteMeldungLoe")]
        public void OnLetzeMeldungLoeschen(object sender, System.EventArgs e)
        {
            LetzteMeldungLoeschen();
        }

        /// <summary>
        /// Compares ZM sums with the advance VAT return figures for the same period. If no return
        /// values are found for any period, only an information message appears.
        /// </summary>
        [CommandHandler("ZMAbgleichUStVA")]
        public void OnZMAbgleichUStVA(object sender, System.EventArgs e)
        {
            var listSumUStVA = UStVAGetListSum();
            if ((listSumUStVA == null) || (listSumUStVA.Count <= 0))
            {
                MessageBox.Show("Es konnten keine Daten aus der Umsatzsteuer-Voranmeldung für den gewünschten Zeitraum (Eigenschaft aus ZM) ermittelt werden !", "Zusammenfassende Meldung - Abgleich UStVA", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                var UStVAList = UStVAGetList(listSumUStVA);
                FormUStVA formresult = new FormUStVA(UStVAList);
                formresult.Mandantname = GetMandantname();
                // The period text is the year alone when the reporting-period kind is 0; otherwise
                // it is the period name followed by the year.
                formresult.Zeitraum = _MeldeZeitraum == 0 ? Context.Jahr.ToString() : ZeitraumProp.MeldeZeitraumText(_Zeitraum) + " " + Context.Jahr.ToString();
                formresult.ShowDialog();
                formresult.Dispose();
            }
        }

        /// <summary>
        /// Reads and imports a ZM XML file from the data path, checks it against the current
        /// settings, and replaces the manual lines with its records.
        /// </summary>
        [CommandHandler("ZMImport")]
        public void OnZMImport(object sender, System.EventArgs e)
        {
            IZMImport zmImport = new ZMImport();
            // An error code of 0 means success; only then is the import step run, and it may set a
            // new error code.
            int fehler = zmImport.ReadXMLFile(new TampaSettings().DataPath());
            if (fehler == 0)
            {
                fehler = zmImport.ImportXMLFile();
            }
            // The monthly flags passed to the difference check are true only for monthly
            // reporting, for MonAbg18a 1 or 2 respectively.
            bool monatlich = _PropertyBroker.MeldeZeitraum == (Int32)Enums.MeldezeitraumEnum.Monat;
            string meldung = fehler != 0 ? zmImport.ErrorcodeToMessage(fehler)
                : zmImport.CheckDifferencesInProperties(_MandantObjekt?.UStIdNr, Context.Jahr, _PropertyBroker.Zeitraum,
                    monatlich && _PropertyBroker.MonAbg18a == 1, monatlich && _PropertyBroker.MonAbg18a == 2);
            // Any non-empty message stops the import, whether it describes an error or a
            // difference in the settings, so nothing is written in that case.
            if (!string.IsNullOrEmpty(meldung))
            {
                MessageBox.Show(meldung, "Zusammenfassende Meldung - Import", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (fehler == 0)
            {
                ImportXMLData(zmImport.CurrentMantelbogen);
                Refresh();
            }
        }

        /// <summary>
        /// Returns the client's full name, or the company name for client types 1 and 2 or an empty
        /// name when a company exists.
        /// </summary>
        private string GetMandantname()
        {
            string MandantName = Cache.Clients.Client.PersonalData.FullName;
            if (String.IsNullOrEmpty(MandantName) || (Cache.Clients.Client.Mandantentyp == 2)
                || (Cache.Clients.Client.Mandantentyp == 1))
            {
                if (Cache.Clients.Company != null)
                {
                    MandantName = Cache.Clients.Company.Name;
                }
            }
            return MandantName;
        }

        private List<Int32> UStVAGetListPeriod(Boolean quarter)
        {
            var listPeriods = new List<Int32>();
            switch (_Zeitraum)
            {
                // The whole year yields months 1 to 12, or all four quarter codes.
                case (Int32)Enums.ZeitraumEnum.GanzesJahr: // Jahr
                    if (!quarter)
                    {
                        for (int i = 1; i <= 12; i++)
                        {
                            listPeriods.Add(i);
                        }
                    }
                    else
                    {
                        listPeriods.Add(41);
                        listPeriods.Add(42);
                        listPeriods.Add(43);
                        listPeriods.Add(44);
                    }
                    break;
                case (Int32)Enums.ZeitraumEnum.Quartal_I: // 1. Kalenderquartal
                    if (!quarter)
                    {
                        listPeriods.Add(1);
                        listPeriods.Add(2);
                        listPeriods.Add(3);
                    }
                    else
                    {
                        listPeriods.Add(41);
                    }
                    break;
                case (Int32)Enums.ZeitraumEnum.Quartal_II: // 2. Kalenderquartal
                    if (!quarter)
                    {
                        listPeriods.Add(4);
                        listPeriods.Add(5);
                        listPeriods.Add(6);
                    }
                    else
                    {
                        listPeriods.Add(42);
                    }

                    break;
                case (Int32)Enums.ZeitraumEnum.Quartal_III: // 3. Kalenderquartal
                    if (!quarter)
                    {
                        listPeriods.Add(7);
                        listPeriods.Add(8);
                        listPeriods.Add(9);
                    }
                    else
                    {
                        listPeriods.Add(43);
                    }
                    break;
                case (Int32)Enums.ZeitraumEnum.Quartal_IV: // 4. Kalenderquartal
                    if (!quarter)
                    {
                        listPeriods.Add(10);
                        listPeriods.Add(11);
                        listPeriods.Add(12);
                    }
                    else
                    {
                        listPeriods.Add(44);
                    }
                    break;
                // The two-month periods list only their first two months: JanFeb yields 1 and 2.
                // They have no quarter form.
                case (Int32)Enums.ZeitraumEnum.JanFeb: // 1. bis 3.Monat
                    listPeriods.Add(1);
                    listPeriods.Add(2);
                    break;
                case (Int32)Enums.ZeitraumEnum.AprMai: // 4. bis 6.Monat
                    listPeriods.Add(4);
                    listPeriods.Add(5);
                    break;
                case (Int32)Enums.ZeitraumEnum.JulAug: // 7. bis 9.Monat
                    listPeriods.Add(7);
                    listPeriods.Add(8);
                    break;
                case (Int32)Enums.ZeitraumEnum.OktNov: // 10. bis 12.Monat
                    listPeriods.Add(10);
                    listPeriods.Add(11);
                    break;
                case (Int32)Enums.ZeitraumEnum.Januar: // Januar
                    listPeriods.Add(1);
                    break;
                case (Int32)Enums.ZeitraumEnum.Februar: // Februar
                    listPeriods.Add(2);
                    break;
                case (Int32)Enums.ZeitraumEnum.Maerz: // März
                    listPeriods.Add(3);
                    break;
                case (Int32)Enums.ZeitraumEnum.April: // April
                    listPeriods.Add(4);
                    break;
                case (Int32)Enums.ZeitraumEnum.Mai: // Mai
                    listPeriods.Add(5);
                    break;
                case (Int32)Enums.ZeitraumEnum.Juni: // Juni
                    listPeriods.Add(6);
                    break;
                case (Int32)Enums.ZeitraumEnum.Juli: // Juli
                    listPeriods.Add(7);
                    break;
                case (Int32)Enums.ZeitraumEnum.August: // August
                    listPeriods.Add(8);
                    break;
                case (Int32)Enums.ZeitraumEnum.September: // September
                    listPeriods.Add(9);
                    break;
                case (Int32)Enums.ZeitraumEnum.Oktober: // Oktober
                    listPeriods.Add(10);
                    break;
                case (Int32)Enums.ZeitraumEnum.November: // November
                    listPeriods.Add(11);
                    break;
                case (Int32)Enums.ZeitraumEnum.Dezember: // Dezember
                    listPeriods.Add(12);
                    break;
            }
            return listPeriods;
        }
        /// <summary>
        /// Reads UStVA values by month first. When that finds nothing and the period is the year or
        /// a quarter, it tries the quarter codes, for clients who file their advance returns
        /// quarterly.
        /// </summary>
        private List<UStVASumme> UStVAGetListSum()
        {
            // A context year of 0 falls back to the current year.
            var fieldRepository = new FieldValuesRepository(Database, ((Context.Jahr == 0) ? DateTime.Now.Year : Context.Jahr), Context.PersonId);
            // The broker reads accumulated values when an accumulation SQL is set.
            var fieldbroker = fieldRepository.CreateTaxFieldValueBroker(!string.IsNullOrEmpty(_KumKreisSQL));

            var list = new List<UStVASumme>();
            list = GetListUStVASumme(UStVAGetListPeriod(false), fieldbroker);

            if ((list == null) || (list.Count <= 0))
            {
                if (_Zeitraum == (Int32)Enums.ZeitraumEnum.GanzesJahr ||
                _Zeitraum == (Int32)Enums.ZeitraumEnum.Quartal_I ||
                _Zeitraum == (Int32)Enums.ZeitraumEnum.Quartal_II ||
                _Zeitraum == (Int32)Enums.ZeitraumEnum.Quartal_III ||
                _Zeitraum == (Int32)Enums.ZeitraumEnum.Quartal_IV)
                {
                    list = GetListUStVASumme(UStVAGetListPeriod(true), fieldbroker);
                }
            }
            return list;
        }

        /// <summary>
        /// For each period that has a correction selection, adds one value per mapping row. Periods
        /// without a selection contribute nothing, so an empty result means no period had data.
        /// </summary>
        private List<UStVASumme> GetListUStVASumme(List<Int32> listPeriods, TaxFieldValueBroker fieldValueBroker)
        {
            var sumlist = new List<UStVASumme>();
            foreach (var period in listPeriods)
            {
                // The value is read for the correction index selected for that period, so a
                // corrected return replaces the original one.
                BerichtigungAuswahl berichtigung = fieldValueBroker.GetBerichtigungAuswahl(period);
                if (berichtigung != null)
                {
                    foreach (var zuord in ListZuordnungUStVA)
                    {
                        UStVASumme sum = new UStVASumme();
                        sum.GroupName = zuord[2];
                        sum.FieldName = zuord[1];
                        var tax = fieldValueBroker.GetValue(zuord[1], zuord[2], berichtigung.AusgewaehlteBerichtigung.Index, period);
                        // A missing value is stored as null; the sums later skip it.
                        sum.Value = tax == null ? (decimal?)null : tax.Value;
                        sumlist.Add(sum);
                    }
                }
            }
            return sumlist;
        }

        /// <summary>
        /// Builds one comparison row per mapping entry, with the ZM sum of the matching type and
        /// the sum of the matching UStVA values.
        /// </summary>
        private List<ZMUStVAObjekt> UStVAGetList(List<UStVASumme> listSumUStVA)
        {
            var list = new List<ZMUStVAObjekt>();

            List<ZMSumme> listSum;
            // Manual sums are used in manual state or when no default financial year exists;
            // otherwise the booked sums are used.
            if (Cache.Clients.FinancialYears.GetDefault == null || _Zustand == 4)
            {
                listSum = _zmDataBase.GetSummenManuelleZM();
            }
            else
            {
                listSum = SummeIGLDreieck;
            }

            foreach (var zuordnung in ListZuordnungUStVA)
            {
                var obj = new ZMUStVAObjekt();
                obj.FeldnameZM = zuordnung[3];
                obj.FeldnameUStVA = zuordnung[4];
                // Each amount is rounded down before it is added: 100.7 and 50.2 give 150.
                obj.SummeZM = listSum.Where(x => x.Typ.ToUpper() == zuordnung[0]).Sum(x => Math.Floor(x.Betrag));
                // The match is by substring on field and group name, so each value whose names
                // contain the mapping strings is added in.
                obj.SummeUStVA = listSumUStVA.Where(x => x.FieldName.Contains(zuordnung[1]) && x.GroupName.Contains(zuordnung[2])).Sum(x => x.Value) ?? 0;
                list.Add(obj);
            }
            return list;
        }

        /// <summary>
        /// Replaces the manual lines of the current period with the records of the imported form,
        /// or creates a new period when the list is empty.
        /// </summary>
        private void ImportXMLData(ZMMantelbogen bogen)
        {
            Int32 ID_Zeitraum;
            // An existing period is reused and its data deleted first, so the import replaces the
            // lines rather than adding to them.
            if (View.Rows.Count > 0)
            {
                ID_Zeitraum = (Int32)View.Rows[0].Cells["ID"].Value;
                _zmDataBase.DeleteDataForZM(ID_Zeitraum);
            }
            else
            {
                //Neuen Zeitraum anlegen
                Int32 Berichtigung = 0;
                // A new period carries the broker's correction flag as 1 or 0.
                if (_PropertyBroker.Berichtigung == true)
                {
                    Berichtigung = 1;
                }
                ID_Zeitraum = _zmDataBase.InsertZeitraum(0, Berichtigung, true);
            }
            foreach (ZMMeldeSatz zssatz in bogen.MeldeSaetze)
            {
                // Each record is inserted as new (-99999) with its amount in whole euros and its
                // type id from the sales-type mapping.
                _zmDataBase.UpsertManualDataForZM(-99999, ID_Zeitraum, zssatz.USTID, (Int32)zssatz.BetragInVolleEUR, zssatz.UmsatzArt.AsID_VZ_ab_2010, true);
            }
        }
        #endregion

        /// <summary>
        /// Opens the issued-reports dialog modally with the database, settings, person, year and
        /// the chosen scope.
        /// </summary>
        private void ShowZMMeldungen(Enums.ListMeldungenEnum listmeldungen)
        {
            ZMListMeldungen zmListMeldungen = new ZMListMeldungen();
            zmListMeldungen.SetProperties(ZMDatabase, PropertyBroker, Context.PersonId, Context.Jahr, ListMeldungen: (int)listmeldungen);
            zmListMeldungen.InitializeGridData();
            zmListMeldungen.ShowDialog();
        }
        #region internal properties
        /// <summary>
        /// Created on first access from the work item's properties; every later access returns the
        /// same broker.
        /// </summary>
        internal ZMPropertyBroker PropertyBroker
        {
            get
            {
                if (_PropertyBroker == null)
                {
                    _PropertyBroker = new ZMPropertyBroker(Properties); 
                }
                return _PropertyBroker;
            }
        }
        /// <summary>
        /// The first access reads the user setting into _TsenitMitCsplus, then builds the database
        /// object. The flag is therefore only valid after this property has run once.
        /// </summary>
        private ZMDataBase ZMDatabase
        {
            get
            {
                if (_zmDataBase == null)
                {
                    _TsenitMitCsplus = TsenitMitCsplus();
                    _zmDataBase = new ZMDataBase(Database, PropertyBroker, Context, _TsenitMitCsplus);
                }
                return _zmDataBase;
            }
        }

        /// <summary>
        /// The context is looked up under "ContextInformation" on every access, so it can be null
        /// before it is registered; several methods check for that.
        /// </summary>
        private ContextData Context
        {
            get { return Items.Get<ContextData>("ContextInformation"); }
        }

        /// <summary>
        /// Cache for the booked ZM sums; PrepareDataSource clears it before each header update.
        /// </summary>
        private List<ZMSumme> _zmSumme;
        public List<ZMSumme> SummeIGLDreieck
        {
            get
            {
                // A null or empty cache is reloaded, so an empty result is queried again on every
                // access.
                if ((_zmSumme == null) || (_zmSumme.Count <= 0))
                {
                    _zmSumme = ZMDatabase.GetSummenZM();
                }
                return _zmSumme;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Portal and form-server output: ELMA5 exports directly with no checks and no dialog. The
        /// other kinds first pass MeldungAusgeben and then ask for the target file and participant
        /// number.
        /// </summary>
        private void OnlineAusgabe(int onlineAusgabe)
        {
            if (onlineAusgabe == (Int32)Enums.OnlineAusgabeEnum.ELMA5)
            {
                ZMExport zmExport = new ZMExport(this);
                zmExport.ExportData(ZMDatabase, PropertyBroker, Context, _MandantObjekt, onlineAusgabe, string.Empty, string.Empty, Database, Cache, Auspraegung());
                return;
            }

            if (MeldungAusgeben() == true)
            {
                var Ausgabedatei = string.Empty;
                // The dialog receives the client number, responsible office, year, period,
                // correction flag and whether the client is an office.
                DataExport dialog = new DataExport(onlineAusgabe, _MandantObjekt.MandantNr, _MandantObjekt.ZustKanzlei, Context.Jahr, _PropertyBroker.Zeitraum, ZMDatabase.Berichtigung.Erstellen, _MandantObjekt.IstKanzlei) ;
                if (onlineAusgabe == (Int32)Enums.OnlineAusgabeEnum.FormularServer)
                {
                    dialog.Text = "Online Ausgabe Formularserver BFV";
                }
                else
                {
                    dialog.Text = "Online Ausgabe Elster Online Portal";
                }
                // Export only starts after OK. After a successful export the report commands are
                // recomputed, and report views with a last period are refreshed.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Ausgabedatei = dialog.AusgabeDatei;
                    String TeilnehmerNr = dialog.TeilnehmerNr;

                    ZMExport zmExport = new ZMExport(this);
                    if (zmExport.ExportData(ZMDatabase, PropertyBroker, Context, _MandantObjekt, onlineAusgabe, Ausgabedatei, TeilnehmerNr, Database, Cache, Auspraegung()))
                    {
                        SchaltflaecheMeldungenAnzeigen();
                        if ((ZMDatabase.GetLetztenZeitraum() != 0) && (_PropertyBroker.Anzeige != 1))
                        {
                            Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 2 when Berichtigung() yields 0 and 4 otherwise. The value goes to the exports
        /// and to GetExportObjekte.
        /// </summary>
        private Byte Auspraegung()
        {
            if (Berichtigung() == 0)
            {
                return 2;
            }
            return 4;
        }

        /// <summary>
        /// Returns whether a report may be issued. A missing tax office stops it; an existing
        /// report that overlaps the current period needs the user's confirmation.
        /// </summary>
        private Boolean MeldungAusgeben()
        {
            // Only the message text depends on whether the client is an office.
            var kanzleimandant = _MandantObjekt.IstKanzlei ? "Kanzlei" : "Mandanten";
            if (ZMDatabase.GetIDFinanzamt() == 0)
            {
                MessageBox.Show("Im " + kanzleimandant + "stammblatt ist keine Finanzamt hinterlegt.\n\nUm die Meldung auszugeben, muss ein Finanzamt hinterlegt werden.", "Zusammenfassende Meldung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            
            // Yes continues with the output, No cancels it.
            if (ZMDatabase.CheckMeldeZeitraum(_PropertyBroker.MeldeZeitraum, _PropertyBroker.Zeitraum))
            {
                if (MessageBox.Show("Sie haben bereits eine Zusammenfassende Meldung für einen Zeitraum ausgegeben,"
                    + " der Daten des aktuellen Zeitraumes beinhaltet.\nWollen Sie die Meldung für den aktuellen Zeitraum"
                    + " ausgeben?", "Zusammenfassende Meldung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts a booking through the booking helper. Correct and delete take their keys from the
        /// current grid row; both capture modes compute the fiscal month from the period end.
        /// Unknown captions do nothing.
        /// </summary>
        private void BuchungBearbeiten(string Buchen)
        {
            IApplicationService appServ = Services.Get<IApplicationService>();
            bool buchungAufrufen = false;
            Int32 BusId = 0;
            Int32 PSId = 0;
            // The defaults (December, month 12, context year) only apply when a case does not
            // overwrite them.
            AccountingStates Zustand = AccountingStates.StateCalculation;
            Int32 Monat = 12;
            AccountingMonths WJMonat = AccountingMonths.December;
            Int32 Jahr = Context.Jahr;
            Int32 WJId = 0;
            Boolean loeschen = false;
            switch (Buchen)
            {
                case "Korrigieren":
                case "Löschen":
                    // Without a current row nothing is booked.
                    DataGridRow row = View.CurrentRow;
                    if (row != null)
                    {
                        buchungAufrufen = true;
                        if (Buchen == "Löschen")
                        {
                            loeschen = true;
                        }
                        // Without accumulation the row belongs to the current person; with
                        // accumulation the row's own person id is used.
                        if (string.IsNullOrEmpty(_PropertyBroker.KumKreisSQL))
                        {
                            PSId = Context.PersonId;
                        }
                        else
                        {
                            PSId = Convert.ToInt32(row.Cells["PSId"].Value);
                        }
                        Jahr = Convert.ToInt32(row.Cells["Jahr"].Value);
                        WJId = Convert.ToInt32(row.Cells["WJId"].Value);
                        BusId = Convert.ToInt32(row.Cells["BusId"].Value);
                        // The Zustand text "*" marks a calculation booking; any other text counts
                        // as finished.
                        if (Convert.ToString(row.Cells["Zustand"].Value) == "*")
                        {
                            Zustand = AccountingStates.StateCalculation;
                        }
                        else
                        {
                            Zustand = AccountingStates.StateFinished;
                        }
                        Monat = Convert.ToInt32(row.Cells["Monat"].Value);
                        // Deleting asks first; No cancels the whole call.
                        if (loeschen == true)
                        {
                            if (MessageBox.Show("Soll die markierte Buchung gelöscht werden?", "Zusammenfassende Meldung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                            {
                                buchungAufrufen = false;
                            }
                        }
                        if (buchungAufrufen)
                        {
                            // The calendar month is converted to the fiscal-year month, and rows
                            // flagged as a closing booking go to the closing period.
                            WJMonat = (AccountingMonths)GetWJMonat(WJId, Convert.ToInt32(row.Cells["Monat"].Value), true);
                            if (Convert.ToBoolean(row.Cells["Abschluss"].Value))
                            {
                                WJMonat = AccountingMonths.Disclosure;
                            }
                        }
                    }
                    break;
                case "Erfassen (endgültig)":
                case "Erfassen (vorläufig)":
                    buchungAufrufen = true;
                    Jahr = Context.Jahr;
                    // The end month of the period is used. When it is 0, the month comes from the
                    // closing months: the loop keeps the last one listed unless an entry whose
                    // fiscal-year id equals WJId, still 0 at this point, stops it earlier.
                    Monat = _PropertyBroker.MonatBis;
                    if (Monat == 0)
                    {
                        foreach (AbschlussMonat AbschlussM in _zmDataBase.GetAbschlussMonat())
                        {
                            Monat = AbschlussM.Abschlussmonat;
                            if (AbschlussM.WirtschaftsjahrId == WJId)
                            {
                                break;
                            }
                        }
                    }
                    // The fiscal year is looked up from that month before it is converted.
                    WJId = _zmDataBase.GetWJId(Monat);

                    WJMonat = (AccountingMonths)GetWJMonat(WJId, Monat, true);
                    // A fiscal December becomes the closing period when the closing flag is set.
                    if ((WJMonat == AccountingMonths.December) && _Abschluss == true)
                    {
                        WJMonat = AccountingMonths.Disclosure;
                    }
                    if(Buchen == "Erfassen (endgültig)")
                    {
                        Zustand = AccountingStates.StateFinished;
                    }
                    else
                    {
                        Zustand = AccountingStates.StateCalculation;
                    }
                    break;
            }
            // The booking helper is created once and then reused. After a delete the list is
            // reloaded so the removed booking disappears.
            if (buchungAufrufen)
            {
                if (_Buchen == null)
                {
                    _Buchen = new ZMBuchen();
                }
                _Buchen.Buchen(ZMDatabase, PropertyBroker, Context, WJMonat, PSId, Monat, Jahr, BusId, WJId, Zustand, appServ.Handle, loeschen);
                if (loeschen == true)
                {
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Converts between calendar and fiscal-year months using the start month of the fiscal
        /// year. A fiscal year starting in January leaves the month unchanged.
        /// </summary>
        private Int32 GetWJMonat(Int32 WJId, Int32 Monat, Boolean bWJMonat)
        {
            DateTime DatumVon = _zmDataBase.GetWJVon(WJId);
            Int32 WJMonat = Monat;
            if (bWJMonat)
            {
                // Calendar to fiscal: with a July start, month 9 gives 9+1-7 = 3, and month 2
                // gives 2+13-7 = 8.
                if (DatumVon.Month > 1)
                {
                    if (Monat >= DatumVon.Month)
                    {
                        WJMonat = Monat + 1 - DatumVon.Month;
                    }
                    else
                    {
                        WJMonat = Monat + 13 - DatumVon.Month;
                    }
                }
            }
            else
            {
                // Fiscal to calendar: with a July start, fiscal month 3 gives 3+7-1 = 9, and month
                // 8 gives 14, reduced to 2.
                if (DatumVon.Month > 1)
                {
                    WJMonat = Monat + DatumVon.Month - 1;
                    if (WJMonat > 12)
                    {
                        WJMonat = WJMonat - 12;
                    }
                }
            }
            return WJMonat;
        }

        /// <summary>
        /// Collects the data rows that are not filtered out, for printing.
        /// </summary>
        private IEnumerable<DataGridRow> GetOutputRows()
        {
            List<DataGridRow> selectedRows = new List<DataGridRow>();
            // When the view has no rows collection, a temporary grid is loaded through
            // PrepareDataSource. That call also reloads the settings and redraws the header.
            if (View.Rows == null)
            {
                Basis.Windows.Forms.Browser.DataGridView dataGridView = new Basis.Windows.Forms.Browser.DataGridView();
                dataGridView.DataSource = this.PrepareDataSource();
                foreach (DataGridRow row in dataGridView.Rows)
                {
                    if (row.IsDataRow && !row.IsFilteredOut)
                    {
                        selectedRows.Add(row);
                    }
                }
            }
            else
            {
                foreach (DataGridRow row in View.Rows)
                {
                    if (row.IsDataRow && !row.IsFilteredOut)
                    {
                        selectedRows.Add(row);
                    }
                }
            }
            return selectedRows;
        }

        /// <summary>
        /// Returns the correction value of the last report period, or 0 when none exists. Before
        /// that it runs a send-list check once per work item.
        /// </summary>
        private int Berichtigung()
        {
            if (!_CheckElsterSendeListe)
            {
                Int32 userSetupType = (Int32)PelriroApplicationSettings.GetSetupType();
                // The planner setup without the flag read from the user settings uses the
                // planner-specific check; every other case uses the Elster send-list check.
                if ((SetupType)userSetupType == SetupType.Planer && !_TsenitMitCsplus)
                {
                    //option nur bei 10it-Planer relevant
                    ZMDatabase.Check10itSendeListeOhneMeldung();
                }
                else
                {
                    ZMDatabase.CheckElsterSendeListeOhneMeldung();
                }
                _CheckElsterSendeListe = true;
            }
            if (ZMDatabase.GetLetztenZeitraum() != 0)
            {
                return ZMDatabase.GetBerichtigung();
            }
            return 0;
        }

        /// <summary>
        /// Reads the flag from the user settings in the database.
        /// </summary>
        private bool TsenitMitCsplus()
        {
            var userSettings = new UserSettings(Database);
            return userSettings.TsenitMitCsplus();
        }

        private void HideForm()
        {
            if (_Buchen != null)
            {
                _Buchen.HideForm();
            }
        }

        private void ShowForm()
        {
            if (_Buchen != null)
            {
                _Buchen.ShowForm();
            }
            View.MultiSelect = true;
        }

        /// <summary>
        /// Sets the issued-reports menu from two checks: one for the whole year and one for the
        /// selected period. Before 2012 both count as false, so the menu is disabled.
        /// </summary>
        private void SchaltflaecheMeldungenAnzeigen()
        {
            var IGLZMWJ = _zmDataBase.CheckMeldeZeitraum();
            var IGLZM = _zmDataBase.CheckMeldeZeitraum(_Zeitraum);

            if (Context != null)
            {
                if (Context.Jahr < 2012)
                {
                    IGLZMWJ = false;
                    IGLZM = false;
                }
            }

            // No reports gives a disabled menu. If only one scope has reports, the other entry is
            // disabled. If both have reports, all three commands are enabled.
            if (!IGLZMWJ && !IGLZM)
            {
                Commands["ZMMeldungen"].Status = CommandStatus.Disabled;
            }
            else if (!IGLZMWJ)
            {
                Commands["ZMMeldungen"].Status = CommandStatus.Enabled;
                Commands["ZMMeldungenJahr"].Status = CommandStatus.Disabled;
            }
            else if (!IGLZM)
            {
                Commands["ZMMeldungen"].Status = CommandStatus.Enabled;
                Commands["ZMMeldungenZeitraum"].Status = CommandStatus.Disabled;
            }
            else if (IGLZM && IGLZMWJ)
            {
                Commands["ZMMeldungen"].Status = CommandStatus.Enabled;
                Commands["ZMMeldungenZeitraum"].Status = CommandStatus.Enabled;
                Commands["ZMMeldungenJahr"].Status = CommandStatus.Enabled;
            }
            // The report-only view is allowed only when the selected period has reports. Later
            // callers may overwrite this status.
            Commands["NurUStIdNrZM"].Status = CommandStatus.Disabled;
            if (IGLZM)
            {
                Commands["NurUStIdNrZM"].Status = CommandStatus.Enabled;
            }
        }

        /// <summary>
        /// Switches the view through the broker and reloads. Leaving the single view disposes the
        /// booking helper.
        /// </summary>
        private void ChangeAnsicht(int Anzeige)
        {
            if (Anzeige != 1)
            {
                if (_Buchen != null)
                {
                    _Buchen.Dispose();
                }
            }
            PropertyBroker.Anzeige = Anzeige;
            Refresh();
        }

        /// <summary>
        /// Before 2012 the whole view menu is disabled. Otherwise the report-only view follows
        /// whether any last report period exists.
        /// </summary>
        private void SchaltflaecheAnzeigeWechseln()
        {
            if (Context != null && Context.Jahr < 2012)
            {
                Commands["AnzeigeWechseln"].Status = CommandStatus.Disabled;
            }
            else if (ZMDatabase.GetLetztenZeitraum() != 0)
            {
                Commands["NurUStIdNrZM"].Status = CommandStatus.Enabled;
            }
            else
            {
                Commands["NurUStIdNrZM"].Status = CommandStatus.Unavailable;
            }
        }

        /// <summary>
        /// Correct and delete follow BuchungKorrigieren; both capture entries are always enabled
        /// here.
        /// </summary>
        private void BuchungsmenueSetzen()
        {
            if (!BuchungKorrigieren())
            {
                Commands["BuKorr"].Status = CommandStatus.Disabled;
                Commands["BuLoe"].Status = CommandStatus.Disabled;
            }
            else
            {
                Commands["BuKorr"].Status = CommandStatus.Enabled;
                Commands["BuLoe"].Status = CommandStatus.Enabled;
            }
            Commands["BuNeuV"].Status = CommandStatus.Enabled;
            Commands["BuNeuE"].Status = CommandStatus.Enabled;
        }

        /// <summary>
        /// Decides whether the current row can be corrected or deleted. This needs view 1 and a
        /// current row. In accumulated mode the row must belong to the current person; otherwise
        /// its Zustand must be "*".
        /// </summary>
        private Boolean BuchungKorrigieren()
        {
            if (_PropertyBroker.Anzeige != 1)
            {
                return false;
            }
            DataGridRow row = View.CurrentRow;
            if (row == null)
            {
                return false;
            }
            if (!String.IsNullOrEmpty(PropertyBroker.KumKreisSQL))
            {
                if (Context.PersonId != Convert.ToInt32(row.Cells["PSId"].Value))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            if (Convert.ToString(row.Cells["Zustand"].Value) != "*")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the most recent report period. A report that was already sent by Elster needs
        /// confirmation, with No as the default button.
        /// </summary>
        private void LetzteMeldungLoeschen()
        {
            bool loeschen = true;
            if (ZMDatabase.LetzteMeldungVersendet() && (MessageBox.Show("Die Meldung wurde bereits per Elster versendet. Das Löschen der Meldung kann den Typ der Meldung (Erstmeldung/Berichtigung) ändern." + Environment.NewLine + "Wollen Sie die Meldung wirklich löschen?", "Zusammenfassende Meldung", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes))
            {
                loeschen = false;
            }
            if (loeschen)
            {
                // A return value of 0 means the deletion worked and the list is reloaded; any
                // other value shows an error.
                if ((ZMDatabase.DeleteMeldeZeitraum(ZMDatabase.GetLetztenZeitraum()) == 0) & loeschen )
                {
                    Refresh();
                }
                else
                {
                    MessageBox.Show("Die Meldung konnte nicht gelöscht werden.", "Zusammenfassende Meldung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Reloads the list on the Refresh command.
        /// </summary>
        [CommandHandler("Refresh")]
        public void OnRefreshClicked(object sender, EventArgs e)
        {
            Refresh();
        }
        #endregion

        #region Elster Acess Methods and Properties

        /// <summary>
        /// zuerst wird gespeicherte Settings geprueft und ggf. nachgefragt, danach Export endgültig starten
        /// </summary>
        private void ElsterAusgabe(Int32 export)
        {
            // The preliminary-booking check only runs for list export and direct send, and not in
            // manual state. If the check returns false, the whole output is cancelled.
            if (export == (Int32)Enums.OnlineAusgabeEnum.ElsterDirekt || export == (Int32)Enums.OnlineAusgabeEnum.ElsterVersendeListe)
            {
                var userSettings = new UserSettingsAccounting(Services.Get<Database>());

                // The check range runs from the first day of MonatVon to the last day of MonatBis,
                // with months capped at 12. MonatVon 4 and MonatBis 6 give 1 April to 30 June; 0
                // means the start or end of the year.
                var firstDayOfMonth = _PropertyBroker.MonatVon == 0 ? new DateTime(Context.Jahr, 1, 1) : new DateTime(Context.Jahr, Math.Min(_PropertyBroker.MonatVon, 12), 1);
                var monatBis = Math.Min(_PropertyBroker.MonatBis, 12);
                var lastDayOfMonth = monatBis == 0 ? new DateTime(Context.Jahr, 12, 31) : new DateTime(Context.Jahr, monatBis, DateTime.DaysInMonth(Context.Jahr, monatBis));

                if (_PropertyBroker.Zustand != 4 && !userSettings.UserSettingsPreliminaryAccountingCheck(Context.PersonId, firstDayOfMonth, lastDayOfMonth, _PropertyBroker.BuchungsKreiseSQL, "Elsterausgabe", true, "Zusammenfassende Meldung"))
                {
                    return;
                }
            }
            switch (export)
            {
                case (Int32)Enums.OnlineAusgabeEnum.EricSystemCheck:
                    EricSystemCheck();
                    break;
                case (Int32)Enums.OnlineAusgabeEnum.ElsterVersendeListe:
                case (Int32)Enums.OnlineAusgabeEnum.ElsterDirekt:
                    AusgabeElster(export == (Int32)Enums.OnlineAusgabeEnum.ElsterDirekt);
                    break;
                case (Int32)Enums.OnlineAusgabeEnum.Plausipruefeung:
                    // The plausibility run only shows a message when it finds no errors.
                    ElsterAccessBroker.Examination();
                    if (ElsterAccessBroker.PlausibilityObject.Elster.Count == 0)
                    {
                        MessageBox.Show("Die Elster-Plausibilitätsprüfung hat keine Fehler ergeben.\nDie Daten können gemeldet werden.", "Zusammenfassende Meldung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    break;
            }
        }

        private void EricSystemCheck()
        {
            new Operator(Services.Get<Database>(), Cache, Services).EricSystemCheck();
        }

        /// <summary>
        /// Transfers the report through the Elster broker, saves the transferred lines, and then
        /// marks a checkpoint with the period's key date. A missing tax office name stops the call
        /// before any export.
        /// </summary>
        private void AusgabeElster(bool send)
        {
            bool doUpdate = false;
            if (ZMDatabase.GetNameFinanzamt() == null)
            {
                MessageBox.Show("Für die Abgabe mit Elster muss ein Finanzamt hinterlegt werden.\n Die Abgabe ist nicht möglich.", "Zusammenfassende Meldung", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Export fills _ExportElsterDaten and the plausibility object, which ExportErfolgreich
            // reads next.
            ElsterAccessBroker.Export(send);
            if (ExportErfolgreich(send))
            { 
                doUpdate = true;
                ZMExport zmExport = new ZMExport(this);
                // Saving records the output kind and the Elster object id. A failed save shows an
                // error and suppresses the line-count hint.
                if(!zmExport.SaveDataElster(ZMDatabase, PropertyBroker, Context, _ExportElsterDaten, send ? (Int32)Enums.OnlineAusgabeEnum.ElsterDirekt : (Int32)Enums.OnlineAusgabeEnum.ElsterVersendeListe, ElsterAccessBroker.ElsterObjectId))
                {
                    doUpdate = false;
                    MessageBox.Show("Fehler beim Speichern", "Zusammenfassende Meldung", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    DateTime? Stichtag = null;

                    // The key date is 31 December for yearly reports. For monthly reports it is
                    // the last day of the month; for quarterly reports it is the first day of the
                    // quarter.
                    if (_MeldeZeitraum == (Int32)Enums.MeldezeitraumEnum.GanzesJahr)
                    {
                        Stichtag = new DateTime(Context.Jahr, 12, 31);
                    }
                    else if (_MeldeZeitraum == (Int32)Enums.MeldezeitraumEnum.Monat)
                    {
                        Int32 jahr = Context.Jahr;
                        Int32 monat = 0;

                        switch (_Zeitraum)
                        {
                            case (Int32)Enums.ZeitraumEnum.Januar:
                            case (Int32)Enums.ZeitraumEnum.Februar:
                            case (Int32)Enums.ZeitraumEnum.Maerz:
                            case (Int32)Enums.ZeitraumEnum.April:
                            case (Int32)Enums.ZeitraumEnum.Mai:
                            case (Int32)Enums.ZeitraumEnum.Juni:
                            case (Int32)Enums.ZeitraumEnum.Juli:
                            case (Int32)Enums.ZeitraumEnum.August:
                            case (Int32)Enums.ZeitraumEnum.September:
                            case (Int32)Enums.ZeitraumEnum.Oktober:
                            case (Int32)Enums.ZeitraumEnum.November:
                            case (Int32)Enums.ZeitraumEnum.Dezember:
                                // The month is the period code divided by ten, using integer
                                // division; only a result from 1 to 12 produces a key date.
                                monat = _Zeitraum / 10;
                                break;
                            // Each two-month period uses its second month, so JanFeb ends on the
                            // last day of February.
                            case (Int32)Enums.ZeitraumEnum.JanFeb:
                                monat = 2;
                                break;
                            case (Int32)Enums.ZeitraumEnum.AprMai:
                                monat = 5;
                                break;
                            case (Int32)Enums.ZeitraumEnum.JulAug:
                                monat = 8;
                                break;
                            case (Int32)Enums.ZeitraumEnum.OktNov:
                                monat = 11;
                                break;
                        }

                        if (monat >= 1 && monat <= 12)
                        {
                            Stichtag = new DateTime(jahr, monat, DateTime.DaysInMonth(jahr, monat));
                        }
                    }
                    else if (_MeldeZeitraum == (Int32)Enums.MeldezeitraumEnum.Quartal)
                    {
                        Int32 quartal = 0;
                        switch (_Zeitraum)
                        {
                            case (Int32)Enums.ZeitraumEnum.Quartal_I:
                                quartal = 1;
                                break;
                            case (Int32)Enums.ZeitraumEnum.Quartal_II:
                                quartal = 2;
                                break;
                            case (Int32)Enums.ZeitraumEnum.Quartal_III:
                                quartal = 3;
                                break;
                            case (Int32)Enums.ZeitraumEnum.Quartal_IV:
                                quartal = 4;
                                break;
                        }
                        if (quartal >= 1 && quartal <= 4)
                        {
                            // Quarter 3 gives (3-1)*3+1 = 7, so 1 July of the context year.
                            Stichtag = new DateTime(Context.Jahr, (quartal - 1) * 3 + 1, 1);
                        }
                    }

                    // Stichtag wurde oben nur bei vollstaendigen Dateneingaben befuellt
                    if (Stichtag.HasValue)
                    {
                        // A single completed checkpoint for the summary report is sent with the
                        // key date and the current employee.
                        var checkPointCOM = new CheckpointCOM[1];
                        checkPointCOM[0] = new CheckpointCOM
                        {
                            Type = CheckpointTypesCOM.ZusammenfassendeMeldung,
                            Erledigt = true,
                            Stichtag = Stichtag.Value,
                            MitarbeiterId = this.Context.MitId
                        };

                        // Checkpoint failures and exceptions are only traced; they do not undo or
                        // report the transfer.
                        try
                        {
                            var setCheckpointsError = string.Empty;
                            var helper = new WizardHelper();
                            var setCheckpointsValue = helper.SetCheckpoints(ref checkPointCOM, this.Context.PersonId, this.Context.ManNr, ref setCheckpointsError);
                            WacLog.Trace.TraceInformation($"SetCheckpoints - Ergebnis:{setCheckpointsValue}");

                            if (!setCheckpointsValue)
                            {
                                if (setCheckpointsError.HasValue())
                                {
                                    WacLog.Trace.TraceInformation("Fehler beim Setzen des Checkpoints:" + setCheckpointsError);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WacLog.Trace.TraceInformation("Es ist ein Fehler aufgetreten - " + ex.Message);
                        }
                    }
                }

                if (_ExportElsterDaten != null)
                {
                    // More than 1000 lines after a successful save shows a hint that at most 1000
                    // lines are transferred and the rest can follow as a correction.
                    if (_ExportElsterDaten.Count > 1000 & doUpdate)
                    {
                        string hinweis = "Für die Meldung waren " + _ExportElsterDaten.Count.ToString() + " Zeilen vorgesehen.\nEs können maximal 1000 Zeilen übertragen werden.";
                        hinweis += "\n\n ";
                        hinweis += send
                                      ? "Die verbleibenden Daten können als Berichtigung abgestellt werden."
                                      : "Nach erfolgreichem versenden der abgestellten Daten können die verbleibenden Daten als Berichtigung abgestellt werden.";
                        MessageBox.Show(hinweis, "Zusammenfassende Meldung", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            // The line list is emptied after every run, so a later run starts from fresh data.
            if (_ExportElsterDaten != null)
            {
                _ExportElsterDaten.Clear();
            }
        }

        /// <summary>
        /// The export counts as successful only with at least one line, no user cancel and no
        /// plausibility errors.
        /// </summary>
        private bool ExportErfolgreich(bool send)
        {
            bool exportErfolgreich = true;
            if (_ExportElsterDaten.Count == 0)
            {
                exportErfolgreich = false;
            }
            if (ElsterAccessBroker.CancelUser())
            {
                exportErfolgreich = false;
            }
            if (ElsterAccessBroker.PlausibilityObject.Elster.Count > 0)
            {
                exportErfolgreich = false;
            }

            return exportErfolgreich;
        }
        /// <summary>
        /// Created on first access. Its plausibility object is registered in the work item's items
        /// under "Plausibility".
        /// </summary>
        protected internal ElsterAccessBrokerList ElsterAccessBroker
        {

            get
            {
                if (_ElsterAccessBroker == null)
                {
                    _ElsterAccessBroker = new ElsterAccessBrokerList(this) { PlausibilityObject = Items.AddNew<PlausibilityObject>("Plausibility") };
                }
                return _ElsterAccessBroker;
            }
        }
        /// <summary>
        /// Exposes the broker's plausibility object; accessing it creates the broker if needed.
        /// </summary>
        public PlausibilityObject PlausibilityObject
        {
            get { return ElsterAccessBroker.PlausibilityObject; }
        }

        /// <summary>
        /// Shows the prepared plausibility errors in a modal dialog when there are any; the form
        /// type is not used.
        /// </summary>
        public void BringDocumentToFront(Int32 formularType)
        {
            if (PlausibilityObject.Elster.Count > 0)
            {
                ZMElsterPlausi zmPlausi = new ZMElsterPlausi(PlausiAufbereiten());
                zmPlausi.ShowDialog();
            }

        }

        /// <summary>
        /// Turns each plausibility entry into a dialog row: message, readable field name and the
        /// affected report line.
        /// </summary>
        private List<ZMElsterPlausiObjekt> PlausiAufbereiten()
        {
            List<ZMElsterPlausiObjekt> plausi = new List<ZMElsterPlausiObjekt>();
            foreach (var fehler in PlausibilityObject.Elster)
            {
                string Feldinhalt = string.Empty;
                var plausiObject = new ZMElsterPlausiObjekt();
                plausiObject.Fehlermeldung = PlausiFehlermeldung(fehler, out Feldinhalt);
                plausiObject.Feldname = PlausiFeldname(fehler.FieldName);
                plausiObject.Meldezeile = Feldinhalt;
                plausi.Add(plausiObject);
            }
            return plausi;
        }

        /// <summary>
        /// Removes the marked field path from an error message and returns the message. Through
        /// feldinhalt it returns the report line for the VAT ID, amount or sales-type fields.
        /// </summary>
        private string PlausiFehlermeldung(PlausibilityEntryObject fehler, out string feldinhalt)
        {
            var result = string.Empty;

            // The field path is marked by the first "$" and by "$'". The path text starts after
            // the first "$" and ends before the character that comes before "$'".
            var indexOfStartChar = fehler.ErrorMessage.IndexOf("$") + 1;
            var indexOfEndChar = fehler.ErrorMessage.IndexOf("$'") - 1;
            var message = fehler.ErrorMessage;
            var fieldValue = string.Empty;

            if (indexOfStartChar > 2 && indexOfEndChar > 3 && indexOfEndChar > indexOfStartChar)
            {
                fieldValue = fehler.ErrorMessage.Substring(indexOfStartChar, indexOfEndChar - indexOfStartChar);
                // The message keeps the text before the character in front of the first "$" and
                // the text from three characters after the end index on. "Wert '$abc$' falsch"
                // becomes "Wert  falsch".
                message = fehler.ErrorMessage.Substring(0, indexOfStartChar - 2) +
                          fehler.ErrorMessage.Substring(indexOfEndChar + 3, fehler.ErrorMessage.Length - indexOfEndChar - 3);
            }

            result = message;

            // For the buyer VAT ID field the third colon-separated part replaces the message, if
            // it is not empty: "A: B: C" gives " C".
            if (fehler.FieldName == "knre_UstIdNr_Erwerber")
            {
                var tmp = message.Split(':');
                var counter = 0;
                foreach (var temp in tmp)
                {
                    if (counter == 2)
                    {
                        if (!string.IsNullOrEmpty(temp))
                        {
                            result = temp;
                        }
                    }

                    counter++;
                }
            }

            feldinhalt = string.Empty;
            if (!string.IsNullOrEmpty(fieldValue))
            {
                if (fehler.FieldName == "knre_UstIdNr_Erwerber" || fehler.FieldName == "betrag" || fehler.FieldName == "umsatzart")
                {
                    feldinhalt = PlausiUStIdNrErwerber(fieldValue);
                }
            }
            return result;
        }

        /// <summary>
        /// Finds a "zeile[n]" segment in a slash-separated path and returns the country code plus
        /// VAT ID of export line n. n counts from 1.
        /// </summary>
        private string PlausiUStIdNrErwerber(string feld)
        {
            var field = feld.Split('/');
            var result = string.Empty;
            foreach (var f in field)
            {
                if (f.Contains("zeile["))
                {
                    int zeileIndex = 0;
                    try
                    {
                        // The number between the brackets is read, so "zeile[3]" yields 3.
                        // Anything that cannot be read becomes 0 and is skipped.
                        zeileIndex = Convert.ToInt32(f.Substring(f.IndexOf('[') + 1, f.IndexOf(']') - f.IndexOf('[') - 1));
                    }
                    catch
                    {
                        zeileIndex = 0;
                    }
                    if (zeileIndex > 0)
                    {
                        // Only indexes within the export list are used; "zeile[3]" reads element
                        // 2.
                        if (_ExportElsterDaten.Count > 0 && zeileIndex <= _ExportElsterDaten.Count)
                        {
                            result = _ExportElsterDaten[zeileIndex - 1].LaenderKennz + _ExportElsterDaten[zeileIndex - 1].USTIdNr;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps Elster field names to German labels; unknown names are returned unchanged.
        /// </summary>
        private string PlausiFeldname(string fieldname)
        {
            string result = string.Empty;
            switch (fieldname)
            {
                case "knri_UStIdNr_Inland":
                    result = "UStIdNr incl. Länderkennzeichen";
                    break;
                case "zulnr1_Teilnehmernummer":
                    result = "Erster Teil der Teilnehmernummer";
                    break;
                case "zulnr2_Teilnehmernummer":
                    result = "Zweiter Teil der Teilnehmernummer";
                    break;
                case "waehrung":
                    result = "Währung";
                    break;
                case "meldeart":
                    result = "Meldeart (Erstmeldung/Berichtigung)";
                    break;
                case "anzeige":
                    result = "Anzeige monatliche Abgabe";
                    break;
                case "widerruf":
                    result = "Widerruf monatliche Abgabe";
                    break;
                case "quart":
                    result = "Meldezeitraum";
                    break;
                case "jahr":
                    result = "Kalenderjahr der Meldung";
                    break;
                case "name_Unternehmen":
                    result = "Name des Unternehmens";
                    break;
                case "adresszusatz":
                    result = "Adresszusatz";
                    break;
                case "strasse":
                    result = "Straße";
                    break;
                case "hausnummer":
                    result = "Hausnummer";
                    break;
                case "hausnummerzusatz":
                    result = "Hausnummerzusatz";
                    break;
                case "plz":
                    result = "PLZ";
                    break;
                case "ort":
                    result = "Ort";
                    break;
                case "staat":
                    result = "Staat";
                    break;
                case "telefon":
                    result = "Telefon";
                    break;
                case "umsatzart":
                    result = "Umsatzart";
                    break;
                case "knre_UstIdNr_Erwerber":
                    result = "UStIdNr Erwerber";
                    break;
                case "betrag":
                    result = "Betrag";
                    break;
                case "EmpfaengerTyp":
                    result = "Empfängertyp";
                    break;
                case "EmpfaengerName":
                    result = "Empfängername";
                    break;
                default:
                    result = fieldname;
                    break;
            }
            return result;

        }

        public bool CallOnUIThread(Delegate method, bool throwOnNoUIFound, params object[] parameters)
        {
            return false;
        }

        /// <summary>
        /// The broker list reaches the work item's services and cache through this property.
        /// </summary>
        public TampaBaseWorkItem WorkItem
        {
            get { return this; }
        }

        /// <summary>
        /// Explicit interface property that returns the same context as the private Context
        /// property.
        /// </summary>
        ContextData IElsterAccessBrokerList.Context
        {
            get { return Context; }
        }

        /// <summary>
        /// Loads the export lines for person, year and kind into _ExportElsterDaten and wraps them,
        /// with the settings and client data, in one resolver. Later code reads this list to check
        /// and save the transfer.
        /// </summary>
        public IEnumerable<ElsterResolverBaseList> ResolveElster(ElsterAccessList elsteraccess)
        {
            _ExportElsterDaten = ZMDatabase.GetExportObjekte(Context.PersonId, Context.Jahr, Auspraegung());
            return new List<ElsterResolverBaseList> { new ElsterResolver(elsteraccess, PropertyBroker, ZMDatabase.GetMandantObjekt(), ZMDatabase, _ExportElsterDaten) };
        }

        public XmlDocument GetXmlDocument(int source)
        {
            return null;
        }

        /// <summary>
        /// Builds the ZM connector with this item's database, cache and the given record.
        /// </summary>
        public IConnector CreateConnector(ElsterRecord record)
        {
            return new ConnectorZM(new BuilderContext { Database = WorkItem.Services.Get<Database>(), Cache = WorkItem.Cache, Record = record });
        }

        #endregion
    }
}
