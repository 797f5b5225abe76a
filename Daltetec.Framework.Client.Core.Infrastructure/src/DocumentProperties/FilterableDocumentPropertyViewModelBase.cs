/*
 * A document property whose value can also serve as a filter; FilterDataType says how the value
 * is compared.
 */
using Microsoft.Practices.ServiceLocation;
using Daltetec.Framework.Shared.Core.BasicServices.Common;

namespace Daltetec.Framework.Client.Core.Infrastructure.DocumentProperties
{
    public abstract class FilterableDocumentPropertyViewModelBase<T> : DocumentPropertyViewModelBase<T>
    {
        protected FilterableDocumentPropertyViewModelBase(IServiceLocator serviceLocator, ISupportDocumentProperties owner)
            : base(serviceLocator, owner)
        {
        }

        protected abstract FilterDataType FilterDataType { get; }
    }
}
