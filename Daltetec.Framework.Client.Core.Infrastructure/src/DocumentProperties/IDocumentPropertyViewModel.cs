/*
 * Describes one document property as a view model that raises change notifications, wraps a
 * DokumentEigenschaftPoco and belongs to an ISupportDocumentProperties owner. It exposes display
 * state such as editable, enabled, visible, required and order, and it reports whether it is dirty
 * or has errors. It has paired Setup and TearDown calls. UpdatePoco, UpdateValue and ResetValue
 * move data between the shown value and the poco.
 */
using Daltetec.Framework.Shared.Core.BasicServices;
using System.ComponentModel;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
	public interface IDocumentPropertyViewModel : INotifyPropertyChanged
    {
        DokumentEigenschaftPoco Poco { get; set; }
        ISupportDocumentProperties Owner { get; }
        string PropertyKey { get; }
        string Title { get; set; }
        string PropertyGroup { get; }

        bool IsEditable { get; set; }
        bool IsEnabled { get; set; }
        bool IsVisible { get; set; }
        bool IsDirty { get; }
        bool IsRequired { get; }
        bool SaveOnClose { get; set; }
        bool IsExtendedProperty { get; set; }

        int Order { get; set; }

        bool HasErrors { get; }

        void Setup();
        void TearDown();

        void UpdatePoco();

        void UpdateValue();

        void ResetValue();

        /// <summary>
        /// Wert für den aktuellen Filter
        /// </summary>
        string GetFilterValue();
	}
}
