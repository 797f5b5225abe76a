using System;
using System.Threading;
using System.Threading.Tasks;

namespace Daltetec.Framework.Shared.Core
{
    /// <summary>
    /// Eine Warteschlange von Aufträgen, die nacheinander auf einem Hintergrund-Thread laufen.
    /// </summary>
    public interface ITaskQueue : IDisposable
    {
        /// <summary>
        /// Eine Ausnahme eines Auftrags (außer dem Abbruch).
        /// </summary>
        event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// Hängt den Auftrag an; er läuft, wenn alle vorherigen fertig sind.
        /// </summary>
        Task AppendAsync(Action<CancellationToken> action);

        /// <summary>
        /// Bricht alle wartenden und den laufenden Auftrag ab und hängt den neuen an.
        /// </summary>
        Task CancelAppendAsync(Action<CancellationToken> action);

        /// <summary>
        /// Bricht die noch wartenden Aufträge ab (der laufende läuft zu Ende) und hängt den neuen an.
        /// </summary>
        Task OptionalCancelAppendAsync(Action<CancellationToken> action);

        /// <summary>
        /// Bricht alle Aufträge ab; die Aufgabe endet, wenn die Warteschlange leer ist.
        /// </summary>
        Task CancelAsync();
    }
}
