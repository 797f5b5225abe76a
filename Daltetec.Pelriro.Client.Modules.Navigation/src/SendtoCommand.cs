/*
 * Sends a document to e-mail, PDF, the archive or an online document service, as chosen by the
 * PrintMode given at construction. CanExecuteImpl allows archive mode only when a module license,
 * read once in the constructor, is present, and allows document-service mode only for a suitable
 * company type and an activated portal. Every mode also needs a running business application and a
 * printable template. ExecuteImpl forwards to the matching command of the legacy business
 * application view model, and in document-service mode shows a notice when no such view model
 * exists.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Client.Core.Infrastructure;
using Daltetec.Framework.Client.Core.Infrastructure.ClientModelCachesInterfaces;
using Daltetec.Framework.Client.Modules.Navigation;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BusinessEntities;
using Daltetec.Framework.Shared.Core.SharedFunctions;
using System.Windows;
using WAC.Applications.Global.Portal;

namespace Daltetec.Pelriro.Client.Modules.Navigation
{
	public class SendToCommand : CommandBase<DocumentViewModel>
	{
		private PrintMode _PrintMode;

		private bool _isArchivierenLicensed = false;

		public SendToCommand(DocumentViewModel viewModel, PrintMode mode, IViewManager viewManager, ILocalizedResourceProvider localizedResourceProvider, ILicensingCmc licensingCmc)
			: base(viewModel, viewManager, localizedResourceProvider)
		{
			_PrintMode = mode;
			// The license is read only here, so a change in licensing is not seen by this command
			// afterwards.
			_isArchivierenLicensed = licensingCmc.IsModuleLicensed("Archivieren");
		}

		public override bool CanExecuteImpl(object parameter)
		{
			if (_PrintMode == PrintMode.Archive && !_isArchivierenLicensed)
			{
				return false;
			}

            //PrintMode.AocDocs - sendTo AOC ist nur möglich wenn Lizenz «PelriroOnlineAktiv» und Unternehmensart = SME(Small Medium Entreprise)
            if (_PrintMode == PrintMode.AocDocs)
            {
                // Sending is refused without a current company or for Enterprise or Undefined
                // company types; if no cache is returned, these company checks are skipped.
                var navigationCmc = this.ServiceLocator.GetInstance<INavigationCmc>();
                if (navigationCmc != null)
                {
                    if (navigationCmc.CurrentCompany == null)
                        return false;
                    else
                    {
                        if (navigationCmc.CurrentCompany.CompanyType == CompanyType.Enterprise || navigationCmc.CurrentCompany.CompanyType == CompanyType.Undefined)
                            return false;
                    }
                }

                PortalActivator portactivator = new PortalActivator();
                if (portactivator.LizenzIstSme() && !PortalRequest.IsPelriroOnlineActivated())
                {
                    // Meldung 10088, Wenn SME eine ROL-Lizenz hat, muss ROL (bzw. DORA) aktiviert worden sein, damit man 
                    // Dokumente nach AOC senden darf.
                    return false;
                }
            }

            if (!this.ViewModel.IsBusinessApplicationRunning())
				return false;

			return ViewModel.DocumentPoco.DocumentTemplate.Printable;
		}

		public override void ExecuteImpl(object param)
		{
			// A business application view model that does not implement the legacy interface is
			// treated as if there were none.
			ILegacyBusinessApplicationViewModel vm = this.ViewModel.GetBusinessApplicationViewModel() as ILegacyBusinessApplicationViewModel;

			if (vm != null)
			{
				// Any other mode value, or a null command, does nothing.
				switch (_PrintMode)
				{
					case PrintMode.EMail:
						if (vm.SendToEMailCommand != null) vm.SendToEMailCommand.Execute(null);
						break;

					case PrintMode.Pdf:
						if (vm.SendToPdfCommand != null) vm.SendToPdfCommand.Execute(null);
						break;

					case PrintMode.Archive:
						if (vm.SendToArchiveCommand != null) vm.SendToArchiveCommand.Execute(null);
						break;

					case PrintMode.AocDocs:
						if (vm.SendToAocDocsCommand != null) vm.SendToAocDocsCommand.Execute(null);
						break;
						
				}
			}
			else
			{
				if (_PrintMode == PrintMode.AocDocs)
					System.Windows.MessageBox.Show("Dieses Dokument kann nicht an ADDISON OneClick Dokumente gesendet werden.", "Hinweis", MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}
	}
}
