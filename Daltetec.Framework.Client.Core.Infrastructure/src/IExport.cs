/*
 * Per-element export hooks. ElementExporting returns a bool before an element, and ElementExported
 * returns GridRowInfo rows after it.
 */
using System.Collections.Generic;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IExport
    {
        bool HasRowDetails { get; }

        bool ElementExporting(ExportElement element, GridFormatInfo formatInfo);

        IEnumerable<GridRowInfo> ElementExported(ExportElement element, GridFormatInfo formatInfo);
    }
}
