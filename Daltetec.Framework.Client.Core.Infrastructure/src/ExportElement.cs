/*
 * Grid parts passed to IExport's exporting and exported callbacks.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public enum ExportElement
    {
        HeaderRow,
        HeaderCell,
        GroupHeaderCell,
        Row,
        Cell
    }
}
