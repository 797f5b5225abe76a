/*
 * IBasisStammdatenCmc over the application server's IBasisStammdatenService: each list is read once
 * and then kept for the life of the client.
 */
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Pelriro.Shared.Core.Allgemein.BasisStammdaten;

namespace Daltetec.Pelriro.Client.Modules.Allgemein
{
    /// <summary>
    /// Each of the three lists is fetched and held on its own, so reading Orte does not load
    /// Laender or Kommunikationsmittel.
    /// </summary>
    public class BasisStammdatenCmcClient : IBasisStammdatenCmc
    {
        private readonly IServiceLocator _ServiceLocator;
        private List<OrtPoco> _Orte;
        private List<LandPoco> _Laender;
        private List<KommunikationsmittelPoco> _Kommunikationsmittel;

        public BasisStammdatenCmcClient(IServiceLocator serviceLocator)
        {
            _ServiceLocator = serviceLocator;
        }

        public List<OrtPoco> GetAllOrte()
        {
            // The ?? skips the call only once a list is stored: an empty list is kept, but a null
            // result is not and triggers a new call next time. Every caller gets the same List
            // instance, so changes one caller makes to it are seen by all.
            return _Orte ?? (_Orte = _ServiceLocator.ExecuteChannelFunc<IBasisStammdatenService, List<OrtPoco>>(service => service.GetAllOrte()));
        }

        public List<LandPoco> GetAllLaender()
        {
            return _Laender ?? (_Laender = _ServiceLocator.ExecuteChannelFunc<IBasisStammdatenService, List<LandPoco>>(service => service.GetAllLaender()));
        }

        public List<KommunikationsmittelPoco> GetAllKommunikationsmittel()
        {
            return _Kommunikationsmittel ?? (_Kommunikationsmittel = _ServiceLocator.ExecuteChannelFunc<IBasisStammdatenService, List<KommunikationsmittelPoco>>(service => service.GetAllKommunikationsmittel()));
        }
    }
}
