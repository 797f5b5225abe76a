/*
 * Base of the view models behind a control inside a screen (lists, list items).
 */
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class ControlViewModelBase : TitledViewModelBase
    {
        protected ControlViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }
    }
}
