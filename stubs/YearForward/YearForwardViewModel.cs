// Stand-in for the year-forward dialog of the host's YearForward module (view "Daltetec.Pelriro.Shared.Core.Allgemein.YearForward"):
// a plain dialog view model with the title and the preselection (YearForwardSetupParameter) that the year picker of the
// navigation module hands it. It carries out no year forward; the caller reads only the dialog's answer.
using System.Threading.Tasks;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Client.Core.Infrastructure.YearForward;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.YearForward
{
    public class YearForwardViewModel : TitledViewModelBase, ISetupTeardown
    {
        public YearForwardViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        /// <summary>
        /// Die Vorbelegung des Dialogs: Art, Quell- und Zieljahr, ob externe und Schriftverkehrsdokumente vorgetragen werden.
        /// </summary>
        public YearForwardSetupParameter Vorbelegung { get; private set; }

        #region ISetupTeardown

        public object SetupParameter { get; set; }

        public Task SetupAsync()
        {
            Vorbelegung = (YearForwardSetupParameter)SetupParameter;
            return Task.FromResult(true);
        }

        public Task TeardownAsync()
        {
            return Task.FromResult(true);
        }

        #endregion
    }
}
