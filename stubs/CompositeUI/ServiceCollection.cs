// Stand-in for CAB's ServiceCollection (Microsoft.Practices.CompositeUI): services by type, looked up
// in the work item and then in its parents.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.CompositeUI
{
    public class ServiceCollection
    {
        private readonly WorkItem _Owner;
        private readonly Dictionary<Type, object> _Services = new Dictionary<Type, object>();

        internal ServiceCollection(WorkItem owner)
        {
            _Owner = owner;
        }

        public void Add<TService>(TService serviceInstance)
        {
            Add(typeof(TService), serviceInstance);
        }

        public void Add(Type serviceType, object serviceInstance)
        {
            if (_Services.ContainsKey(serviceType))
            {
                throw new ArgumentException("A service of type " + serviceType.Name + " already exists.");
            }
            _Services.Add(serviceType, serviceInstance);
            _Owner.BuildUp(serviceInstance, serviceType.FullName);
        }

        public TService Get<TService>()
        {
            return (TService)Get(typeof(TService));
        }

        public object Get(Type serviceType)
        {
            object service;
            if (_Services.TryGetValue(serviceType, out service))
            {
                return service;
            }
            return _Owner.Parent != null ? _Owner.Parent.Services.Get(serviceType) : null;
        }

    }
}
