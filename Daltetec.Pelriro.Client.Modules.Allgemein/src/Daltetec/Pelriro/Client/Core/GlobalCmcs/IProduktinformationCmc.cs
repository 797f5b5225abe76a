using System;
using System.ServiceModel.Syndication;

namespace Daltetec.Pelriro.Client.Core.GlobalCmcs
{
    /// <summary>
    /// Der Neuigkeiten-Feed des Anwendungsservers und was der Benutzer davon und von den
    /// Produktinformationen schon gesehen hat.
    /// </summary>
    public interface IProduktinformationCmc
    {
        /// <summary>Der Feed, oder null, wenn der Server keinen hat.</summary>
        SyndicationFeed GetRssFeed();

        /// <summary>Das Datum des neuesten Feed-Eintrags, den der Benutzer vor diesem Start gesehen hat.</summary>
        DateTimeOffset GetLastSeenFeedItem();

        /// <summary>Ob eine Programmaktualisierung bereitliegt (von der Produktinformation gesetzt).</summary>
        bool UpdateAvailable { get; set; }

        bool NewerFeedItemsFound();

        /// <summary>Ob die Produktinformation dieser Programmversion dem Benutzer neu ist.</summary>
        bool NewerProductInfoFound();
    }
}
