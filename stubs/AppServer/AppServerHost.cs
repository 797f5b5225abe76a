// Stand-in for the application server: hosts every service class of this assembly (a class with
// [ServiceBehavior] and a constructor taking SeedData) with WCF BasicHttpBinding. The base service
// IFrameworkSvc sits at the address the client's .config names for "FrameworkBasicsEndpoint"; every
// other contract at "Services/<contract's full name>" on the same host, which LoadModule returns.
// A new service is added by a new class file; its data by a new section of the data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Daltetec.Framework.Shared.Core.BasicServices;

namespace AppServer
{
    public class AppServerHost : IDisposable
    {
        private readonly List<ServiceHost> _Hosts = new List<ServiceHost>();
        private readonly Dictionary<string, string> _ModuleUrls = new Dictionary<string, string>();

        /// <param name="frameworkBasicsAddress">Die Adresse des Basisdienstes (z.B. http://127.0.0.1:8731/FrameworkBasics).</param>
        /// <param name="dataFile">Die Datendatei; null: Data/AppServerData.xml neben dieser Assembly.</param>
        public AppServerHost(Uri frameworkBasicsAddress, string dataFile = null)
        {
            Address = frameworkBasicsAddress;
            Data = new SeedData(dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(AppServerHost).Assembly.Location), "Data", "AppServerData.xml"));
        }

        public Uri Address { get; private set; }

        /// <summary>Die Adresse, die die .config des Programms dem Endpunkt "FrameworkBasicsEndpoint" gibt.</summary>
        public static Uri ConfiguredAddress()
        {
            var client = (ClientSection)System.Configuration.ConfigurationManager.GetSection("system.serviceModel/client");
            return client.Endpoints.Cast<ChannelEndpointElement>().Single(e => e.Name == "FrameworkBasicsEndpoint").Address;
        }

        /// <summary>Die Daten des Servers; die Dienste lesen und ändern sie im Speicher.</summary>
        public SeedData Data { get; private set; }

        public void Open()
        {
            Uri root = new Uri(Address.GetLeftPart(UriPartial.Authority) + "/");
            foreach (Type serviceType in typeof(AppServerHost).Assembly.GetTypes().Where(t => t.IsDefined(typeof(ServiceBehaviorAttribute), false) && t.GetConstructor(new[] { typeof(SeedData) }) != null))
            {
                var service = Activator.CreateInstance(serviceType, Data);
                foreach (Type contract in serviceType.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)))
                {
                    string url = "Services/" + contract.FullName;
                    _ModuleUrls[contract.FullName] = url;
                    AddHost(service, contract, new Uri(root, url));
                }
            }

            AddHost(new FrameworkSvc(_ModuleUrls), typeof(IFrameworkSvc), Address);
        }

        public void Dispose()
        {
            foreach (ServiceHost host in _Hosts)
            {
                try
                {
                    host.Close();
                }
                catch (CommunicationException)
                {
                    host.Abort();
                }
            }

            _Hosts.Clear();
        }

        private void AddHost(object service, Type contract, Uri address)
        {
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(contract, new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue }, address);
            host.Open();
            _Hosts.Add(host);
        }

        /// <summary>
        /// Der Basisdienst: nennt die Adresse eines Moduldienstes.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class FrameworkSvc : IFrameworkSvc
        {
            private readonly Dictionary<string, string> _ModuleUrls;

            public FrameworkSvc(Dictionary<string, string> moduleUrls)
            {
                _ModuleUrls = moduleUrls;
            }

            public string LoadModule(string contractName)
            {
                string url;
                if (!_ModuleUrls.TryGetValue(contractName, out url))
                {
                    throw new FaultException("Der Anwendungsserver bietet den Dienst " + contractName + " nicht an.");
                }

                return url;
            }
        }
    }
}
