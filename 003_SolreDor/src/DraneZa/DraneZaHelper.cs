using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DraneZa
{
    internal static class DraneZaHelper
    {
        /// <summary>
        /// Opens a resource embedded into this library or another loaded assembly. The manifest
        /// name of a resource is its folder with '.' instead of the directory separators, a '.'
        /// and the file name; the names are compared without case.
        /// </summary>
        /// <param name="folder">resource folder (namespace part of the manifest name)</param>
        /// <param name="fileName">file name of the resource</param>
        /// <returns>the resource stream, null if no assembly holds the resource</returns>
        public static Stream GetEmbeddedResourceStream(string folder, string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return null;
            }
            string name = String.IsNullOrEmpty(folder)
                ? fileName
                : folder.Replace('/', '.').Replace('\\', '.').TrimEnd('.') + "." + fileName;

            var assemblies = new List<Assembly> { typeof(DraneZaHelper).Assembly };
            Assembly entry = Assembly.GetEntryAssembly();
            if (entry != null && !assemblies.Contains(entry))
            {
                assemblies.Add(entry);
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assemblies.Contains(assembly) && !assembly.IsDynamic)
                {
                    assemblies.Add(assembly);
                }
            }

            foreach (Assembly assembly in assemblies)
            {
                string[] resources;
                try
                {
                    resources = assembly.GetManifestResourceNames();
                }
                catch (NotSupportedException)
                {
                    continue;
                }
                foreach (string resource in resources)
                {
                    if (String.Equals(resource, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return assembly.GetManifestResourceStream(resource);
                    }
                }
            }
            return null;
        }
    }
}
