// Stand-in for the application server's master-data service (IBasisStammdatenService): places,
// countries and communication media from the sections "Orte", "Laender" and "Kommunikationsmittel".
using System.Collections.Generic;
using System.ServiceModel;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;

namespace AppServer.Services
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class BasisStammdatenService : IBasisStammdatenService
    {
        private readonly SeedData _Data;

        public BasisStammdatenService(SeedData data)
        {
            _Data = data;
        }

        public List<OrtPoco> GetAllOrte()
        {
            return _Data.List<OrtPoco>("Orte");
        }

        public List<LandPoco> GetAllLaender()
        {
            return _Data.List<LandPoco>("Laender");
        }

        public List<KommunikationsmittelPoco> GetAllKommunikationsmittel()
        {
            return _Data.List<KommunikationsmittelPoco>("Kommunikationsmittel");
        }
    }
}
