/*
 * Validation contract joining INotifyDataErrorInfo error reporting, dependency support and an
 * IsValidating flag.
 */
using System.ComponentModel;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public interface ICanValidate : INotifyDataErrorInfo, ISupportDependencies
    {
        bool IsValidating { get; }
    }
}
