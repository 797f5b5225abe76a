/*
 * Edits a text document property whose value lives in CurrentValue and is filtered as string data.
 * Validation flags only a missing value on a required property and returns a localized,
 * exclamation-level error view model; a null result means no error.
 */
using System;
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BasicServices;
using Daltetec.Framework.Shared.Core.BasicServices.Common;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    /// <summary>
    /// Dokumenteigenschaft: Textbox (einzeilig)
    /// </summary>
    public class TextDocumentPropertyViewModel : FilterableDocumentPropertyViewModelBase<string>
    {
        #region Ctor

        public TextDocumentPropertyViewModel(IServiceLocator serviceLocator, ISupportDocumentProperties owner)
            : base(serviceLocator, owner)
        {
        }

        #endregion

        #region Properties

        protected override FilterDataType FilterDataType
        {
            get { return FilterDataType.String; }
        }

        #endregion

        protected override object ValidateEditValue()
        {
            if (IsRequired)
            {
                // The fallback 0 makes null fail the required check just like an empty string,
                // while whitespace such as " " has length 1 and passes.
                if (CurrentValue.WhenNotNull(cv => cv.Length, 0) == 0)
                {
                    return ValidationHelper.CreateErrorViewModel(LocalizedResourceProvider,
                                                                 "PflichtEingabe_Text",
                                                                 "Daltetec.Framework.Client.Core.Infrastructure.ManualDefinedResources",
                                                                 ErrorInfoSeverity.Exclamation);
                }
            }

            return null;
        }

        /// <summary>
        /// GetValue and SetValue map the base class's typed value straight onto CurrentValue
        /// without any conversion.
        /// </summary>
        protected override string GetValue()
        {
            return CurrentValue;
        }

        protected override void SetValue(string value)
        {
            CurrentValue = value;
        }
    }
}
