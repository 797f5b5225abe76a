/*
 * The document property that remembers the last print template ("LetzteDruckvorlage").
 */
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    /// <summary>
    /// Stores only the template name as text and wraps it back into a ReportingContainer when
    /// loading.
    /// </summary>
    public class ReportingDocumentPropertiesViewModel : DocumentPropertyViewModelBase<ReportingContainer>
    {
        public ReportingDocumentPropertiesViewModel(IServiceLocator serviceLocator, ISupportDocumentProperties owner)
            : base(serviceLocator, owner)
        {
            // The key under which UpdatePoco stores the entry.
            PropertyKey = "LetzteDruckvorlage";
        }

        protected override object ValidateEditValue()
        {
            // Every value passes, so HasErrors is always false.
            return null;
        }

        protected override string GetValue()
        {
            // A null container is stored as null text.
            return CurrentValue == null ? null : CurrentValue.ReportTemplateName;
        }

        protected override void SetValue(string value)
        {
            // Null text gives a null CurrentValue, not DefaultValue.
            CurrentValue = value == null ? null : new ReportingContainer { ReportTemplateName = value };
        }
    }
}
