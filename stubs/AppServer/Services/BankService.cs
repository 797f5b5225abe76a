// Stand-in for the application server's bank directory (IBankService): the section "Banken".
using System.Collections.Generic;
using System.ServiceModel;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.Bank;

namespace AppServer.Services
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class BankService : IBankService
    {
        private readonly SeedData _Data;

        public BankService(SeedData data)
        {
            _Data = data;
        }

        public List<BankPoco> GetAllBanken()
        {
            return _Data.List<BankPoco>("Banken");
        }
    }
}
