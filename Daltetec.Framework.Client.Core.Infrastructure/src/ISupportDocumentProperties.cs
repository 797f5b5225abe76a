/*
 * Marks a view model that carries document properties. It exposes them as
 * IDocumentPropertyViewModel items and reads and writes them through single parameterless calls.
 * It offers help information as a pair of strings and can reset the visibility of the properties.
 */
using Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties;
using System;
using System.Collections.Generic;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
	public interface ISupportDocumentProperties : IViewModel
    {
        IEnumerable<IDocumentPropertyViewModel> Properties { get; }
        bool PropertiesOnly { get; set; }

        bool CanSelectDocumentProperties { get; }
        bool IsExtendedModeActive {get; set;}
        void WriteDocumentProperties();
        void ReadDocumentProperties();

        Tuple<string, string> GetPropertiesHelpInformation();
        bool DocumentPropertiesAccepted { get; }

        void ResetPropertiesVisibility();
	}
}
