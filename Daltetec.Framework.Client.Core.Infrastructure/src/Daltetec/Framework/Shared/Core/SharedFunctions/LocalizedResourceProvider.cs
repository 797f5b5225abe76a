/*
 * Looks up strings and objects for the caller's current UI culture by resource base name and
 * caches one ResourceManager per base name. The manager is built over the first loaded,
 * non-dynamic assembly whose manifest holds that resource. With an empty base name or no such
 * assembly, both lookups return null.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Daltetec.Framework.Shared.Core.SharedFunctions
{
    /// <summary>
    /// ILocalizedResourceProvider über ResourceManager: die Ressourcendatei wird in den geladenen Assemblies
    /// gesucht, die Kultur ist die CurrentUICulture des aufrufenden Threads.
    /// </summary>
    public class LocalizedResourceProvider : ILocalizedResourceProvider
    {
        /// <summary>
        /// A thread-safe cache that stores only resources that were found, so a missing one is
        /// searched for again on each call.
        /// </summary>
        private readonly ConcurrentDictionary<string, ResourceManager> _ResourceManagers = new ConcurrentDictionary<string, ResourceManager>();

        public string GetString(string key, string baseName)
        {
            ResourceManager resourceManager = GetResourceManager(baseName);
            return resourceManager == null ? null : resourceManager.GetString(key, CultureInfo.CurrentUICulture);
        }

        public object GetValue(string key, string baseName)
        {
            ResourceManager resourceManager = GetResourceManager(baseName);
            return resourceManager == null ? null : resourceManager.GetObject(key, CultureInfo.CurrentUICulture);
        }

        private ResourceManager GetResourceManager(string baseName)
        {
            if (baseName.IsNullOrEmpty())
            {
                return null;
            }

            ResourceManager resourceManager;
            if (_ResourceManagers.TryGetValue(baseName, out resourceManager))
            {
                return resourceManager;
            }

            // For example, the base name X.DialogResources is searched for as the manifest
            // resource X.DialogResources.resources.
            string resourceName = baseName + ".resources";
            // Dynamic assemblies are skipped because GetManifestResourceNames throws
            // NotSupportedException for them.
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .FirstOrDefault(a => a.GetManifestResourceNames().Contains(resourceName));
            if (assembly == null)
            {
                return null;
            }

            // If two threads race, GetOrAdd keeps the first stored manager and discards the other.
            return _ResourceManagers.GetOrAdd(baseName, new ResourceManager(baseName, assembly));
        }
    }
}
