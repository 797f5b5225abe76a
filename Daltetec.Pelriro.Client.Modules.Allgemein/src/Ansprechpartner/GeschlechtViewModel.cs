/*
 * Wraps a gender code as a selectable item whose Title is a localized label. Code 2 uses
 * GeschlechtWeiblichLabel and code 1 uses GeschlechtMaennlichLabel. Any other code gets an empty
 * title but is still kept in Geschlecht.
 */
using System.Text;
using Daltetec.Framework.Client.Core.Infrastructure;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Ansprechpartner
{
    public class GeschlechtViewModel : TitledViewModelBase
    {
        #region public properties

        public int Geschlecht { get; private set; }

        #endregion public properties

        public GeschlechtViewModel(IServiceLocator serviceLocator, int geschlecht)
            : base(serviceLocator)
        {
            Title = geschlecht == 2
                                ? LocalizedResourceProvider.GetString("GeschlechtWeiblichLabel", typeof(AllgemeinResources).FullName)
                                : geschlecht == 1
                                    ? LocalizedResourceProvider.GetString("GeschlechtMaennlichLabel", typeof(AllgemeinResources).FullName)
                                    : "";

            Geschlecht = geschlecht;
        }
    }
}
