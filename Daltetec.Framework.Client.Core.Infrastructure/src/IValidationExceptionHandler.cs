/*
 * Declares a settable count of validation errors for a handler.
 */
namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface IValidationExceptionHandler
    {
	    int ValidationErrorCount { get; set; }
    }
}
