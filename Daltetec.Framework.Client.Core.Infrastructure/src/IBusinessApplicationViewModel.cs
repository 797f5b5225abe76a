using System.Collections.Generic;
using System.ComponentModel;
using Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties;
using Daltetec.Framework.Shared.Core.BusinessEntities.Navigation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IBusinessApplicationViewModel : ISupportsContextualTabGroups, INotifyPropertyChanged, ISetupTeardownDone, ITitledItem, IViewModel
    {
        /// <summary>
        /// Das DocumentPoco, womit das aktuelle Dokument initialisiert wurde.
        /// </summary>
        DocumentPoco DocumentPoco { get; }

        /// <summary>
        /// Gibt an, ob die Eigenschaftenseite nur geöffnet wurde. False für normale Dokumente.
        /// </summary>
        bool PropertiesOnly { get; set; }

        void Refresh(IEnumerable<IDocumentPropertyViewModel> changedItems);

        /// <summary>
        /// Gibt an, ob das Dokument schon geöffnet werden kann.
        /// </summary>
        bool CanOpen();

        void SetzeAktuelleAnsicht(string name);
    }
}
