/*
 * Holds the controls of a ribbon drop-down and a summary text of the selected ones. Setup replaces
 * the list and then calls Reset, which rebuilds SelectedText from the items' current IsSelected
 * flags; Aborted calls Reset too, so after a cancelled drop-down the text shows the flags as they
 * then stand.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    /// <summary>
    /// Inhalt der Klappliste einer Ribbon-Auswahl mit Mehrfachauswahl (z.B. der Jahre): die Einträge und der Text
    /// der ausgewählten, durch das Trennzeichen der Ressource getrennt.
    /// </summary>
    public class RibbonComboBoxDropDownViewModel : NotifyPropertyChangedBase, IRibbonDropDownContent
    {
        private const string RESOURCES = "Daltetec.Pelriro.Client.Modules.Navigation.NavigationResourceStrings";

        private readonly ILocalizedResourceProvider _LocalizedResourceProvider;
        /// <summary>
        /// Readonly and filled in place, so bindings to Items keep the same collection across Setup
        /// calls.
        /// </summary>
        private readonly ObservableCollection<IRibbonControl> _Items = new ObservableCollection<IRibbonControl>();
        private string _SelectedText;

        public RibbonComboBoxDropDownViewModel(IServiceLocator serviceLocator, INavigationCmc navigationCmc, ILocalizedResourceProvider localizedResourceProvider, IHelpProvider helpProvider)
        {
            _LocalizedResourceProvider = localizedResourceProvider;
        }

        public ObservableCollection<IRibbonControl> Items
        {
            get { return _Items; }
        }

        public string SelectedText
        {
            get { return _SelectedText; }
            private set
            {
                if (_SelectedText != value)
                {
                    _SelectedText = value;
                    RaisePropertyChanged(() => SelectedText);
                }
            }
        }

        public void Setup(IEnumerable<IRibbonControl> items)
        {
            // Clearing first makes Setup replace the items rather than append to them.
            _Items.Clear();
            foreach (IRibbonControl item in items)
            {
                _Items.Add(item);
            }

            Reset();
        }

        /// <summary>
        /// Übernimmt die Auswahl der Einträge in den angezeigten Text.
        /// </summary>
        public void Reset()
        {
            // The separator is the localized separator plus a space. Only items that implement
            // ISelectableItem count, and the cast back to IRibbonControl holds because every item
            // came from the IRibbonControl collection. Example: if the resource holds "," and the
            // selected titles are 2021 and 2022, the text is "2021, 2022"; with nothing selected
            // it is empty.
            string separator = _LocalizedResourceProvider.GetString("Jahresauswahl_Trennzeichen", RESOURCES) + " ";
            SelectedText = string.Join(separator, _Items.OfType<ISelectableItem>().Where(i => i.IsSelected).Select(i => ((IRibbonControl)i).Title));
        }

        public void Aborted()
        {
            Reset();
        }
    }
}
