/*
 * Client cache of the POCOs a screen has streamed from a service; the screen fills it while
 * streaming.
 */
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public abstract class CachedTransaktionalCmcBase<TService, TPoco>
        where TService : class
    {
        protected CachedTransaktionalCmcBase(IServiceLocator serviceLocator)
        {
            ServiceLocator = serviceLocator;
            CmcPocos = new BulkObservableCollection<TPoco>();
        }

        protected IServiceLocator ServiceLocator { get; private set; }

        public BulkObservableCollection<TPoco> CmcPocos { get; private set; }
    }
}
