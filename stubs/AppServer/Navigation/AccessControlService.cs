// Stand-in for the application server: IAccessControlService, the rights of the signed-in user as the
// "AccessGrants" section of the data file lists them.
using System.Collections.Generic;
using System.ServiceModel;
using Daltetec.Framework.Shared.Core.AccessControl;

namespace AppServer.Navigation
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AccessControlService : IAccessControlService
    {
        private readonly SeedData _Data;

        public AccessControlService(SeedData data)
        {
            _Data = data;
        }

        public List<AccessControlGrantPoco> GetGrants()
        {
            return _Data.List<AccessControlGrantPoco>("AccessGrants");
        }
    }
}
