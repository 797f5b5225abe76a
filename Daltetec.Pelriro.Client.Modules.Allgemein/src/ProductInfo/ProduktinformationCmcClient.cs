/*
 * IProduktinformationCmc over the application server's IProduktinformationService. What the user has
 * seen is kept in two user settings: the date of the newest feed item and the program version whose
 * product information was last shown. Both are read once per start (so the pane still marks what was
 * new at this start) and then set to the current state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel.Syndication;
using System.Xml;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Pelriro.Client.Core.GlobalCmcs;
using Daltetec.Pelriro.Shared.Core.Allgemein;

namespace Daltetec.Pelriro.Client.Modules.Allgemein.ProductInfo
{
    /// <summary>
    /// Instances cache their results: the feed is fetched and parsed once, the last-seen date is
    /// read from its setting on first use and then kept, and the version check runs once. Because
    /// GetRssFeed reads the last-seen date into the cache before it writes the newer date,
    /// NewerFeedItemsFound still compares with the value from before this load.
    /// </summary>
    public class ProduktinformationCmcClient : IProduktinformationCmc
    {
        private const string LastSeenFeedItemSetting = "Produktinformation.LastSeenFeedItem";
        private const string LastSeenVersionSetting = "Produktinformation.LastSeenVersion";

        private readonly IServiceLocator _ServiceLocator;
        private readonly ISettingCmc _SettingCmc;
        /// <summary>
        /// Stays null after an empty response, so the next call asks the service again.
        /// </summary>
        private SyndicationFeed _Feed;
        private DateTimeOffset? _LastSeenFeedItem;
        private bool? _NewerProductInfoFound;

        public ProduktinformationCmcClient(IServiceLocator serviceLocator, ISettingCmc settingCmc)
        {
            _ServiceLocator = serviceLocator;
            _SettingCmc = settingCmc;
        }

        public bool UpdateAvailable { get; set; }

        public SyndicationFeed GetRssFeed()
        {
            if (_Feed == null)
            {
                string rss = _ServiceLocator.ExecuteChannelFunc<IProduktinformationService, string>(service => service.GetRssFeed());
                if (string.IsNullOrEmpty(rss))
                {
                    return null;
                }

                using (XmlReader reader = XmlReader.Create(new StringReader(rss)))
                {
                    _Feed = SyndicationFeed.Load(reader);
                }

                DateTimeOffset lastSeen = GetLastSeenFeedItem();
                // DefaultIfEmpty keeps Max from throwing on a feed without items; then newest
                // equals lastSeen and nothing is written. Example: items dated the 1st and the 3rd
                // with lastSeen on the 2nd give newest the 3rd, which is stored.
                DateTimeOffset newest = _Feed.Items.Select(item => item.PublishDate).DefaultIfEmpty(lastSeen).Max();
                if (newest > lastSeen)
                {
                    // The round-trip format "o" matches the RoundtripKind parse in
                    // GetLastSeenFeedItem.
                    WriteSetting(LastSeenFeedItemSetting, newest.ToString("o", CultureInfo.InvariantCulture));
                }
            }

            return _Feed;
        }

        public DateTimeOffset GetLastSeenFeedItem()
        {
            if (_LastSeenFeedItem == null)
            {
                DateTimeOffset lastSeen;
                string value = _SettingCmc.GetOrCreateSetting(LastSeenFeedItemSetting, SettingScopes.User).SettingValue;
                // A missing or unparsable value becomes MinValue, so any item dated after it
                // counts as new.
                _LastSeenFeedItem = DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lastSeen) ? lastSeen : DateTimeOffset.MinValue;
            }

            return _LastSeenFeedItem.Value;
        }

        public bool NewerFeedItemsFound()
        {
            SyndicationFeed feed = GetRssFeed();
            DateTimeOffset lastSeen = GetLastSeenFeedItem();
            // No feed means no new items.
            return feed != null && feed.Items.Any(item => item.PublishDate > lastSeen);
        }

        public bool NewerProductInfoFound()
        {
            if (_NewerProductInfoFound == null)
            {
                string version = _ServiceLocator.GetInstance<VersionPoco>().ToString(VersionPoco.VersionStringFormat.MainVersionY3);
                // Any stored value other than the current version string counts as newer product
                // information.
                _NewerProductInfoFound = _SettingCmc.GetOrCreateSetting(LastSeenVersionSetting, SettingScopes.User).SettingValue != version;
                // The setting is written on the first call only; the cached true answer holds for
                // this instance even though the setting now matches.
                if (_NewerProductInfoFound.Value)
                {
                    WriteSetting(LastSeenVersionSetting, version);
                }
            }

            return _NewerProductInfoFound.Value;
        }

        /// <summary>
        /// Loads or creates the user-scoped setting, replaces its value and writes it back.
        /// </summary>
        private void WriteSetting(string key, string value)
        {
            ISetting setting = _SettingCmc.GetOrCreateSetting(key, SettingScopes.User);
            setting.SettingValue = value;
            _SettingCmc.WriteSetting(setting);
        }
    }
}
