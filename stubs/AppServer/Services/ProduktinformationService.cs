// Stand-in for the application server's product-information service (IProduktinformationService):
// the news feed is the RSS file that the section <RssFeed file="..."/> names.
using System.IO;
using System.ServiceModel;
using System.Xml.Linq;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace AppServer.Services
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProduktinformationService : IProduktinformationService
    {
        private readonly SeedData _Data;

        public ProduktinformationService(SeedData data)
        {
            _Data = data;
        }

        public string GetRssFeed()
        {
            XElement section = _Data.Root.Element("RssFeed");
            string file = section == null ? null : (string)section.Attribute("file");
            return file == null || !File.Exists(_Data.GetFilePath(file)) ? null : File.ReadAllText(_Data.GetFilePath(file));
        }
    }
}
