/*
 * Sets up the generic list base for communication entries. Each row gets its own
 * KommunikationViewModel, deletions are confirmed with a localized message, and copying an entry
 * produces a fresh KommunikationPoco.
 */
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Kommunikation
{
    public class KommunikationListeViewModel : ListeControlViewModelBase<KommunikationPoco>
    {
        public KommunikationListeViewModel(Microsoft.Practices.ServiceLocation.IServiceLocator serviceLocator)
            : base(serviceLocator, item => { return new KommunikationViewModel(serviceLocator); })
        {
            DeleteListeItemMessage =
                this.LocalizedResourceProvider.GetResourceString<AllgemeinResources>("DeleteKommunikationDialog_Message");
        }

        /// <summary>
        /// Builds the copy from CopiedPoco field by field. Only the number, remark, main flag and
        /// medium id carry over; every other property stays as the parameterless constructor leaves
        /// it.
        /// </summary>
        protected override KommunikationPoco GetClonedPoco()
        {
            return new KommunikationPoco()
                       {
                           Km_Nummer = CopiedPoco.Km_Nummer,
                           Km_Bemerkung = CopiedPoco.Km_Bemerkung,
                           Km_Hauptflag = CopiedPoco.Km_Hauptflag,
                           Kom_Mitt_Id = CopiedPoco.Kom_Mitt_Id
                       };
        }
    }
}
