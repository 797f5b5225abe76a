using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{

    public interface ILegacyBusinessApplicationViewModel : IBusinessApplicationViewModel, ISupportsContextualTabGroups, INotifyPropertyChanged, ISetupTeardownDone, ITitledItem, IViewModel
    {
        /// <summary>
        /// Ruft die Dokument-Daten
        /// aus der View ab
        /// </summary>
        bool BuildUp();

        /// <summary>
        ///  Wird aufgerufen, wenn das Dokument betrachtet wird
        ///  so dass der Browser Inhalt wieder hergestellt
        ///  werden kann
        /// </summary>
        void ViewReady();

        /// <summary>
        /// Zeigt die Dokument-Eigenschaften an
        /// </summary>
        void ShowProperties();
        
        /// <summary>
        /// Befehl zum Drucken des jeweiligen Dokuments
        /// </summary>
        ICommand PrintDocumentCommand { get; }

        /// <summary>
        /// Befehl zum senden des jeweiligen Dokuments ins Archiv
        /// </summary>
        ICommand SendToArchiveCommand { get; }

        /// <summary>
        /// Befehl zum senden des jeweiligen Dokuments nach PDF
        /// </summary>
        ICommand SendToPdfCommand { get; }

        /// <summary>
        /// Befehl zum Senden des jeweiligen Dokuments an AOC-Dokumente
        /// </summary>
        ICommand SendToAocDocsCommand { get; }

        /// <summary>
        /// Befehl zum senden des jeweiligen Dokuments per Mail
        /// </summary>
        ICommand SendToEMailCommand { get; }

        /// <summary>
        /// Sammelt alle Messages
        /// </summary>
        ReadOnlyCollection<string> GetWindowlessMessages();

        /// <summary>
        /// Löscht das Dokument (im Datentopf)
        /// </summary>
        bool Delete();

        /// <summary>
        /// Setzt das DockableRegion Window auf nicht verfügbar
        /// </summary>
        void SetWindowless();
    }
}
