namespace Daltetec.Pelriro.Shared.Core.Allgemein.ExternalApplications
{
    /// <summary>
    /// Ein externes Programm, das aus der Anwendung gestartet werden kann.
    /// </summary>
    public interface IExternalApplication
    {
        string Title { get; set; }

        string Arguments { get; set; }

        string Executable { get; set; }

        ExternalApplicationValidity Validity { get; set; }

        /// <summary>Ein mitgeliefertes Programm; es kann nicht geändert werden.</summary>
        bool IsOriginal { get; }

        int ProgKey { get; }

        int Gruppe { get; }
    }
}
