/*
 * Manages a list of bank accounts. It creates a BankkontoViewModel for each entry and supplies the
 * delete confirmation text and the copy used when an account is duplicated.
 */
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Bank
{
    public class BankkontoListeViewModel : ListeControlViewModelBase<BankkontoPoco>
    {
        public BankkontoListeViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator, item => new BankkontoViewModel(serviceLocator))
        {
            DeleteListeItemMessage = SharedFunctions.GetResourceString<AllgemeinResources>(this.LocalizedResourceProvider, "DeleteBankkontoDialog_Message");
        }

        protected override BankkontoPoco GetClonedPoco()
        {
            // Only these five properties are carried over from CopiedPoco; every other property of
            // the new poco keeps its default.
            BankkontoPoco clonedBankkonto = new BankkontoPoco();
            clonedBankkonto.Bk_Abw_Inhaber = this.CopiedPoco.Bk_Abw_Inhaber;
            clonedBankkonto.Bk_VorzugKz = this.CopiedPoco.Bk_VorzugKz;
            clonedBankkonto.Bk_KtoNr = this.CopiedPoco.Bk_KtoNr;
            clonedBankkonto.dcIBAN = this.CopiedPoco.dcIBAN;
            clonedBankkonto.Bank = this.CopiedPoco.Bank;
            return clonedBankkonto;
        }

    }
}
