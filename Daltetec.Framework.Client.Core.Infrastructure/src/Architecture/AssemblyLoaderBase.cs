/*
 * Loads each given assembly path into the reflection-only context, so its types can be inspected
 * without being executed; deriving from MarshalByRefObject lets an instance be called across
 * application domain boundaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Daltetec.Framework.Client.Core.Infrastructure.Architecture
{
    /// <summary>
    /// Base class for ReflectOnly Assembly Loading
    /// </summary>
    public abstract class AssemblyLoaderBase : MarshalByRefObject
    {
        #region Methods

        public void LoadAssemblies(IEnumerable<string> assemblies)
        {
            foreach (var assembly in assemblies)
            {
                // A path whose file is missing is skipped silently, while any other load error
                // still propagates to the caller.
                try
                {
                    Assembly.ReflectionOnlyLoadFrom(assembly);
                }
                catch (FileNotFoundException)
                { }
            }
        }

        #endregion
    }
}
