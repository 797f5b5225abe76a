using System;
using System.IO;
using System.Windows.Threading;
using Microsoft.Practices.Unity;
using Xunit.Sdk;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.Tests
{
    /// <summary>
    /// The client reads its server endpoint from the program's .config, which the test runner's own process does not
    /// have: the tests run in one application domain that has this assembly's .config, as the shell would.
    /// A body must not capture variables (it crosses the domain boundary); its failure comes back as text.
    /// </summary>
    internal static class ClientDomain
    {
        private static AppDomain _Domain;

        public static void Run(Action body)
        {
            lock (typeof(ClientDomain))
            {
                if (_Domain == null)
                {
                    string folder = Path.GetDirectoryName(typeof(ClientDomain).Assembly.Location);
                    var setup = new AppDomainSetup
                    {
                        ApplicationBase = folder,
                        ConfigurationFile = Path.Combine(folder, typeof(ClientDomain).Assembly.GetName().Name + ".dll.config")
                    };
                    _Domain = AppDomain.CreateDomain("Client", null, setup);

                    // Mono's WCF finds a configured contract by asking the loaded assemblies in load order and fails at the
                    // first one whose types need PresentationFramework: the contracts' assembly is loaded first.
                    _Domain.Load(typeof(Daltetec.Framework.Shared.Core.BasicServices.IFrameworkSvc).Assembly.GetName());
                }

                _Domain.SetData("Body", body);
                _Domain.DoCallBack(Execute);
                var error = (string)_Domain.GetData("Error");
                if (error != null)
                {
                    throw new XunitException(error);
                }
            }
        }

        private static void Execute()
        {
            var body = (Action)AppDomain.CurrentDomain.GetData("Body");
            try
            {
                // The test's thread is the shell's UI thread while the body runs.
                Host.Current.Container.RegisterInstance(Dispatcher.CurrentDispatcher);
                body();
                AppDomain.CurrentDomain.SetData("Error", null);
            }
            catch (Exception exception)
            {
                AppDomain.CurrentDomain.SetData("Error", exception.ToString());
            }
        }
    }
}
