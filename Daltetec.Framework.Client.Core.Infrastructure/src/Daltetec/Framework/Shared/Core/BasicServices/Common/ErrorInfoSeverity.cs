/*
 * Severities of an ErrorInfo; MultipleErrorInfo ranks them Error, Exclamation, Warning, Info.
 */
namespace Daltetec.Framework.Shared.Core.BasicServices.Common
{
    public enum ErrorInfoSeverity
    {
        Error,
        Warning,
        Info,
        Exclamation
    }
}
