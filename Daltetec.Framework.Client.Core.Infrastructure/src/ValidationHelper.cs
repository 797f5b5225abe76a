/*
 * Builds anonymous view models holding localized Text, a severity Icon and the Severity for error
 * display, from either a resource key pair or a MultipleErrorInfo. Icons come from the dialog
 * resources, chosen by severity.
 */
using System.Collections.Generic;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BasicServices.Common;
using Daltetec.Framework.Shared.Core.SharedFunctions;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public static class ValidationHelper
    {
        /// <summary>
        /// Erstellt ein ViewModel für ErrorInfos und MultipleErrorInfos.
        /// </summary>
        public static object CreateErrorViewModel(ILocalizedResourceProvider localizedResourceProvider, string resourceKey, string resourceBaseKey, ErrorInfoSeverity severity)
        {
            // Entsprechend der Severity muss noch ein Icon gesetzt werden.
            var errorInfo = new ErrorInfo(resourceKey, resourceBaseKey, new List<ErrorInfo>(), severity);
            var icon = GetSeverityIcon(localizedResourceProvider, errorInfo.Severity);
            // Returned as object; callers read Text, Icon and Severity by property name, for
            // example through data binding.
            return new { Text = errorInfo.GetLocalizedMessage(localizedResourceProvider), Icon = icon, Severity = severity };
        }

        /// <summary>
        /// Erstellt ein ViewModel für ErrorInfos und MultipleErrorInfos.
        /// </summary>
        public static object CreateErrorViewModel(ILocalizedResourceProvider localizedResourceProvider, MultipleErrorInfo errorInfo)
        {
            var icon = GetSeverityIcon(localizedResourceProvider, errorInfo.GetSeverity());
            // For multiple errors, the severity that picks the icon comes from GetSeverity, the
            // same call that fills the Severity property.
            return new { Text = errorInfo.GetLocalizedMessage(localizedResourceProvider), Icon = icon, Severity = errorInfo.GetSeverity() };
        }

        private static object GetSeverityIcon(ILocalizedResourceProvider localizedResourceProvider, ErrorInfoSeverity severity)
        {
            // Error, Warning and Info map to their own resource keys; any other severity value
            // falls back to the "Error" key.
            switch (severity)
            {
                case ErrorInfoSeverity.Error: return localizedResourceProvider.GetValue("Stop", "Daltetec.Framework.Client.Core.Infrastructure.DialogResources");
                case ErrorInfoSeverity.Warning: return localizedResourceProvider.GetValue("Warning", "Daltetec.Framework.Client.Core.Infrastructure.DialogResources");
                case ErrorInfoSeverity.Info: return localizedResourceProvider.GetValue("Information", "Daltetec.Framework.Client.Core.Infrastructure.DialogResources");
            }
            return localizedResourceProvider.GetValue("Error", "Daltetec.Framework.Client.Core.Infrastructure.DialogResources");
        }
    }
}
