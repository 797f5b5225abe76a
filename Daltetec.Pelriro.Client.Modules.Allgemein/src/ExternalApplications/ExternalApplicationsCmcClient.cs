/*
 * Builds the client-side list of external applications. Service calls go through a channel
 * obtained from the service locator, and the user id is read once at construction from the current
 * principal. When the "sba" module is licensed and an executable path read from an INI file in the
 * Windows directory points to an existing file, one extra localized entry for that viewer is
 * appended to the list from the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications;
using Daltetec.Framework.Shared.Core.AccessControl;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.ExternalApplications
{
    using System.IO;
    using Daltetec.Framework.Shared.Core;
    using Daltetec.Framework.Shared.Core.BasicServices;

    public class ExternalApplicationsCmcClient : ExternalApplicationsCmcBase
    {
        private const string UNIARCHIV_INI_FILE = "unides.ini";
        private const string UNIARCHIV_INI_SECTION = "EXE";
        private const string UNIARCHIV_INI_KEY = "UNIARC";

        readonly int _CurrentUserPsId;
        private ILicensingCmc _LicensingCmc;
        private ILocalizedResourceProvider _LocalizedResourceProvider;

        public ExternalApplicationsCmcClient(IServiceLocator serviceLocator, ILicensingCmc licCmc, ILocalizedResourceProvider locResourceProvider)
            : base(serviceLocator)
        {
            // Index 0 of the principal's primary key is kept as the user id, which is used both as
            // CurrentUser for the base class and as the owner of the added viewer entry.
            _CurrentUserPsId = ((IPrimaryKeyInfo<int>)serviceLocator.GetInstance<IPrincipalCmc>().CurrentPrincipal)[0];
            _LicensingCmc = licCmc;
            _LocalizedResourceProvider = locResourceProvider;
        }
        protected override TResult ProcessServiceFunc<TResult>(Func<IExternalApplicationsService, TResult> func)
        {
            return ServiceLocator.ExecuteChannelFunc<IExternalApplicationsService, TResult>(func);
        }

        protected override int CurrentUser => _CurrentUserPsId;

        public override IEnumerable<IExternalApplication> GetAllExternalApplications()
        {
            var appsFromService = base.GetAllExternalApplications();

            return AddSbaAppIfLicensed(appsFromService);
        }

        private IEnumerable<IExternalApplication> AddSbaAppIfLicensed(IEnumerable<IExternalApplication> externalApps)
        {
            // The license is checked on every call, so the extra entry follows the current license
            // state.
            var isSbaLicensed = _LicensingCmc.IsModuleLicensed("sba");
            if (isSbaLicensed)
            {
                var sbaViewer = GetSBAViewer();
                if (sbaViewer != null)
                {
                    // Copying into a new list leaves the sequence from the service unchanged and
                    // enumerates it here, once.
                    var list = externalApps.ToList();
                    list.Add(new ExternalApplication(
                        new ExternalApplicationPoco
                        {
                            Title = _LocalizedResourceProvider.GetString("UniArchivProgramName", typeof(ExternalApplicationsResource).FullName),
                            Executable = sbaViewer,
                            Mittype = 8,
                            Original = -1
                        }, _CurrentUserPsId));
                    externalApps = list;
                }
            }

            return externalApps;
        }

        private string GetSBAViewer()
        {
            // The INI file is looked up as unides.ini directly under the folder named by the
            // windir environment variable.
            var iniFile = Path.Combine(Environment.GetEnvironmentVariable("windir"), UNIARCHIV_INI_FILE);
            if (File.Exists(iniFile))
            {
                var iniFileWrapper = new IniFileWrapper(iniFile);
                var exePath = iniFileWrapper.GetIniValue(UNIARCHIV_INI_SECTION, UNIARCHIV_INI_KEY);
                // Null is returned when either the INI file or the configured executable is
                // missing, and the caller then returns the service list untouched.
                if (File.Exists(exePath))
                {
                    return exePath;
                }
            }
            return null;
        }
    }
}
