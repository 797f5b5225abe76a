using System;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    /// <summary>
    /// Die zuletzt benutzte Druckvorlage eines Dokuments.
    /// </summary>
    [Serializable]
    public class ReportingContainer
    {
        public string ReportTemplateName { get; set; }
    }
}
