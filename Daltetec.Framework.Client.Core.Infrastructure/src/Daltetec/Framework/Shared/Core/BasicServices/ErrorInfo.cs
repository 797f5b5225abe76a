/*
 * Holds one error as a resource key pair with a severity and nested errors, and turns the whole
 * tree into localized text. Inner errors are visited depth-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Shared.Core.BasicServices
{
    /// <summary>
    /// Ein Fehler als Ressourcenschlüssel mit Schweregrad, optional mit Unterfehlern.
    /// </summary>
    [Serializable]
    public class ErrorInfo
    {
        public ErrorInfo(string resourceKey, string resourceBaseKey, List<ErrorInfo> innerErrors, ErrorInfoSeverity severity)
        {
            ResourceKey = resourceKey;
            ResourceBaseKey = resourceBaseKey;
            // A null list becomes an empty one, so GetLocalizedMessage can walk InnerErrors
            // without a null check.
            InnerErrors = innerErrors ?? new List<ErrorInfo>();
            Severity = severity;
        }

        public string ResourceKey { get; private set; }

        public string ResourceBaseKey { get; private set; }

        public List<ErrorInfo> InnerErrors { get; private set; }

        public ErrorInfoSeverity Severity { get; private set; }

        /// <summary>
        /// Der lokalisierte Text, gefolgt von den Texten der Unterfehler (je eine Zeile).
        /// </summary>
        public string GetLocalizedMessage(ILocalizedResourceProvider localizedResourceProvider)
        {
            // If the provider returns null for the key, the raw resource key is shown.
            string message = localizedResourceProvider.GetString(ResourceKey, ResourceBaseKey) ?? ResourceKey;
            // Inner errors recurse, so an error whose child has its own child gives three lines.
            // Every level is flat, with no indentation.
            return string.Join(Environment.NewLine, new[] { message }.Concat(InnerErrors.Select(e => e.GetLocalizedMessage(localizedResourceProvider))));
        }
    }
}
