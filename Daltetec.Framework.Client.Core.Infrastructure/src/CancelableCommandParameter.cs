/*
 * Passed along when a view is closed or saved; any step may cancel the whole operation.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class CancelableCommandParameter
    {
        public CancelableCommandParameter()
            : this(CancelableCommandKind.None)
        {
        }

        public CancelableCommandParameter(CancelableCommandKind kind)
        {
            Kind = kind;
        }

        public CancelableCommandKind Kind { get; private set; }

        public bool Cancel { get; set; }

        /// <summary>
        /// Alle Rückfragen (z.B. ob gespeichert werden soll) gelten als mit Ja beantwortet.
        /// </summary>
        public bool YesAll { get; set; }
    }
}
