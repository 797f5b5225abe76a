/*
 * IBankCmc over the application server's IBankService: the bank directory is read once and then kept
 * for the life of the client.
 */
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Pelriro.Shared.Core.Allgemein;
using Daltetec.Pelriro.Shared.Core.Allgemein.Bank;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Bank
{
    public class BankCmcClient : IBankCmc
    {
        private readonly IServiceLocator _ServiceLocator;
        private List<BankPoco> _Banken;

        public BankCmcClient(IServiceLocator serviceLocator)
        {
            _ServiceLocator = serviceLocator;
        }

        public List<BankPoco> GetAllBanken()
        {
            return _Banken ?? (_Banken = _ServiceLocator.ExecuteChannelFunc<IBankService, List<BankPoco>>(service => service.GetAllBanken()));
        }
    }
}
