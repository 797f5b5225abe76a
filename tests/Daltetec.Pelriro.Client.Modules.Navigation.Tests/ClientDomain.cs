using System;
using System.IO;
using Xunit.Sdk;

namespace Daltetec.Pelriro.Client.Modules.Navigation.Tests
{
    /// <summary>
    /// The client reads its server endpoint from the program's .config, which the test runner's own process does not
    /// have: the tests run in one application domain that has this assembly's .config, as the shell would, each with a
    /// host of its own (server and client). A body must not capture variables (it crosses the domain boundary); its
    /// failure comes back as text.
    /// </summary>
    internal static class ClientDomain
    {
        private static AppDomain _Domain;

        public static void Run(Action<Host> body)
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
            var body = (Action<Host>)AppDomain.CurrentDomain.GetData("Body");
            try
            {
                using (var host = new Host())
                {
                    body(host);
                }

                AppDomain.CurrentDomain.SetData("Error", null);
            }
            catch (Exception exception)
            {
                AppDomain.CurrentDomain.SetData("Error", exception.ToString());
            }
        }
    }
}
