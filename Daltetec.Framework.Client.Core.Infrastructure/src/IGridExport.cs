/*
 * Two-step grid export. A reader turns any grid object into GridInfo, and a disposable writer
 * saves that GridInfo to a file with a CancellationToken and a double progress callback.
 */
using System;
using System.Threading;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IGridExportReader
    {
        GridInfo GetGridInfo(object grid);
    }

    public interface IGridExportWriter : IDisposable
    {
        bool WriteGridInfoAsync(CancellationToken token, GridInfo gridInfo, string fileName, System.Action<double> progressAction);
    }
}
