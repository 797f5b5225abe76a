/*
 * Groups several ErrorInfo objects, finds the most severe of their severities and joins their
 * localized texts into one message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Mehrere Fehler, die zusammen gemeldet werden.
    /// </summary>
    [Serializable]
    public class MultipleErrorInfo
    {
        public MultipleErrorInfo(IEnumerable<ErrorInfo> errors)
        {
            // Copies the sequence into a new list, so later changes to the source do not show
            // here. A null argument throws ArgumentNullException.
            Errors = new List<ErrorInfo>(errors);
        }

        public List<ErrorInfo> Errors { get; private set; }

        /// <summary>
        /// Der schwerste Schweregrad der Fehler (Error vor Exclamation vor Warning vor Info).
        /// </summary>
        public ErrorInfoSeverity GetSeverity()
        {
            ErrorInfoSeverity[] order = { ErrorInfoSeverity.Error, ErrorInfoSeverity.Exclamation, ErrorInfoSeverity.Warning, ErrorInfoSeverity.Info };
            // Walks the order array and returns the first severity that any error has. With no
            // errors, FirstOrDefault returns the enum default, which is Error.
            return order.FirstOrDefault(s => Errors.Any(e => e.Severity == s));
        }

        public string GetLocalizedMessage(ILocalizedResourceProvider localizedResourceProvider)
        {
            // One error can span several lines because its inner errors are rendered too.
            return string.Join(Environment.NewLine, Errors.Select(e => e.GetLocalizedMessage(localizedResourceProvider)));
        }
    }
}
