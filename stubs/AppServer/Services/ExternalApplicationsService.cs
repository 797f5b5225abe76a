// Stand-in for the application server's external-programs service (IExternalApplicationsService):
// the section "ExternalApplications". A user sees the programs valid for all users and his own ones;
// a program without ProgKey is added with the next free key, any other replaces the one with its key.
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications;

namespace AppServer.Services
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ExternalApplicationsService : IExternalApplicationsService
    {
        private readonly List<ExternalApplicationPoco> _Applications;

        public ExternalApplicationsService(SeedData data)
        {
            _Applications = data.List<ExternalApplicationPoco>("ExternalApplications");
        }

        public List<ExternalApplicationPoco> GetAllExternalApplications(int psId)
        {
            return _Applications.Where(a => a.Validity != ExternalApplicationValidity.CurrentUser || a.PsId == psId).ToList();
        }

        public int WriteExternalApplication(ExternalApplicationPoco application)
        {
            if (application.ProgKey == 0)
            {
                application.ProgKey = _Applications.Select(a => a.ProgKey).DefaultIfEmpty(0).Max() + 1;
            }
            else
            {
                _Applications.RemoveAll(a => a.ProgKey == application.ProgKey);
            }

            _Applications.Add(application);
            return application.ProgKey;
        }
    }
}
