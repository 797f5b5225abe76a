/*
 * Stores, for each region name, the view extension types and region extension instances to apply,
 * plus the regions that get an automatic service scope. Entries meant for every region sit under a
 * random key made for each instance, which the Global methods use. Callers therefore read global
 * and per-region entries with separate calls.
 */
using System;
using System.Collections.Generic;

namespace Daltetec.Framework.Client.Core.Infrastructure
{
    public class ViewManagerExtensionMappings
    {
        private Dictionary<string, List<Type>> _ViewBehaviors = new Dictionary<string, List<Type>>();
        private Dictionary<string, List<IViewManagerRegionExtension>> _RegionBehaviors = new Dictionary<string, List<IViewManagerRegionExtension>>();
        private Dictionary<string, string> _AutoServiceScopes = new Dictionary<string, string>(); 
        /// <summary>
        /// A new Guid string for each instance, so global entries are kept under a key apart from
        /// any region's name.
        /// </summary>
        private readonly string _Global = System.Guid.NewGuid().ToString();
        
        public ViewManagerExtensionMappings()
        {
        }

        public IEnumerable<IViewManagerRegionExtension> GetGlobalRegionBehaviors()
        {
            return GetRegionBehaviors(_Global);
        }

        public IEnumerable<Type> GetGlobalViewBehaviors()
        {
            return GetViewBehaviors(_Global);
        }

        /// <summary>
        /// This is an iterator, so the lookup runs only when the result is enumerated. An unknown
        /// region yields an empty sequence. Registering for the same region while its list is being
        /// enumerated throws InvalidOperationException.
        /// </summary>
        public IEnumerable<Type> GetViewBehaviors(string regionName)
        {
            if (_ViewBehaviors.ContainsKey(regionName))
            {
                foreach (var t in _ViewBehaviors[regionName])
                {
                    yield return t;
                }
            }
        }

        public IEnumerable<IViewManagerRegionExtension> GetRegionBehaviors(string regionName)
        {
            if (_RegionBehaviors.ContainsKey(regionName))
            {
                foreach (IViewManagerRegionExtension t in _RegionBehaviors[regionName])
                {
                    yield return t;
                }
            }
        }

        public void RegisterGlobalViewBehavior(Type behavior)
        {
            RegisterViewBehavior(_Global, behavior);
        }

        public void RegisterGlobalRegionBehavior(IViewManagerRegionExtension behavior)
        {
            RegisterRegionBehavior(_Global, behavior);
        }

        public void RegisterViewBehavior(string regionName, Type extension)
        {
            // A null type also fails this check, so it throws ArgumentException and is not stored.
            // Repeated registrations of one type are all kept and are yielded as duplicates.
            if (!typeof(IViewManagerViewExtension).IsAssignableFrom(extension))
            {
                throw new ArgumentException("Extension must implement IViewManagerViewExtension", "extension");
            }

            if (!_ViewBehaviors.ContainsKey(regionName))
            {
                _ViewBehaviors.Add(regionName, new List<Type>());
            }
            _ViewBehaviors[regionName].Add(extension);
        }

        public void RegisterRegionBehavior(string regionName, IViewManagerRegionExtension behavior)
        {
            if (!_RegionBehaviors.ContainsKey(regionName))
            {
                _RegionBehaviors.Add(regionName, new List<IViewManagerRegionExtension>());
            }
            _RegionBehaviors[regionName].Add(behavior);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the same region is registered twice.
        /// </summary>
        public void RegisterAutoServiceScope(string regionName)
        {
            _AutoServiceScopes.Add(regionName, regionName);
        }

        /// <summary>
        /// When the region is registered, its own name is returned as the scope; otherwise the
        /// result is null.
        /// </summary>
        public string GetAutoServiceScope(string regionName)
        {
            if (_AutoServiceScopes.ContainsKey(regionName))
                return _AutoServiceScopes[regionName];

            return null;
        }
    }
}
