/*
 * Marks a view model that produces report data per template type under a cancellation token, and
 * signals data changes through an event container.
 */
using System.Collections.Generic;
using System.Threading;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ISupportsReporting : IViewModel
    {
        IEnumerable<ReportTemplateType> ReportTemplateTypes { get; }
        ReportData GetReportData(CancellationToken token, ReportTemplateType reportTemplateType);

        EventContainer<ReportTemplateTypeEventArgs> ReportDataChanged { get; }
    }
}
